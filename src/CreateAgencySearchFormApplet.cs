using System;
using System.Web;
using System.IO;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.Core.AccessControl;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Agency;

namespace Welririx.Core.AgencyUtils
{
    /// <summary>
    /// The Class CreateAgencySearchFormApplet provides the controller logic for creating a Search Form control.
    /// Search Forms are simpler than other custom controls.  Where as, other custom controls contain columns
    /// and are typically associated to a specific table, Search Forms can be used for any set of columns on any
    /// table. Since Search Forms differ, there are different user interface controls that used to construct a
    /// search form.
    /// </summary>
    public class CreateAgencySearchFormApplet : ChildVisualApplet
    {
        // 
        // these constants are the 'keys' to the session state values.
        //
        private static string SessionRootPath = "SESSIONROOT";
        private static string SessionProductFamily = "SESSIONPRODFAMILY";
        private static string SessionMoniker = "SESSIONMONIKER";

        private static string SearchFormControl = "ebFormName";

        // These are session state member fields
        private string m_RootPath;                  // Set by the child applet caller (Note: Search Form Editor Applet is used for both 
                                                    // opening the search form and callled from the CreateAgencySearchFormApplet)
        private string m_ProductFamily;

        // This the value that is returned to the parent applet.  Since the CreateAgencySearchFormApplet is a 
        // child applet, it can be used to export the output moniker after the form has been created.
        private string m_OutputMoniker;

        /// <summary>
        /// These codes are passed together with this applet to Result, so 0 and 1 are presumably
        /// scoped to it.
        /// </summary>
        private struct ResultCodes
        {
            public const long SearchFormEditBoxMissing = 0;
            public const long ProductFamilyMissing = 1;                
        }

        protected override string PageUrl
        {
            get
            {
                return PagePath + "/CreateAgencySearchForm.aspx";
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public CreateAgencySearchFormApplet()
            : base()
        {
        }

        // 
        // Protected Virtual Methods.
        //
        #region Protected Virtual Methods

        protected override Result SetDefaultValues()
        {
            return base.SetDefaultValues();
        }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue(SessionRootPath);
            ClearStateValue(SessionProductFamily);
            ClearStateValue(SessionMoniker);
        }

        // 
        // Public methods 
        //
        /// <summary>
        /// The InitView method provides the basic initialization required to get the child applet 
        /// up and running.  Root path is the suffix to the application path location of where to 
        /// export the custom control.
        /// </summary>
        /// <param name="productFamily"></param>
        /// <param name="rootPath"></param>
        /// <returns></returns>
        public Result InitView(string rootPath, string productFamily)
        {
            Result res = Result.Success;

            // 1. Open the modal view
            string titleText = "";
            ServerApplication.Strings.LoadLocalString(ref titleText, this, "CreateSearchForm");
            // The window is opened before the product family is validated, so a missing family
            // still shows the window but returns a failed result.
            res = OpenModalWindow(this.PageUrl, 500, 236, titleText);

            // 2. Validate the browse message argument
            if (productFamily == null || productFamily.Length == 0)
            {
                string resultMsg = "";
                ServerApplication.Strings.LoadLocalString(ref resultMsg, this, "ProductFamilyIsRequired");
                res = new Result(this, (long)ResultCodes.ProductFamilyMissing, ResultSeverity.urgent, resultMsg);
            }
            // Arguments are saved only on success; a missing product family leaves the session
            // untouched.
            if (res.IsSuccess)
            {
                // 3. Save the arguments to the session.
                SaveStateValue(SessionRootPath, rootPath);
                SaveStateValue(SessionProductFamily, productFamily);
            }

            return res;
        }

        protected override Result InitialLoad()
        {
            Result res = base.InitialLoad();

            return res;
        }

        /// <summary>
        /// State is read before the base class runs; the moniker is null until CreateSearchForm
        /// succeeds.
        /// </summary>
        protected override Result RetrieveStateSettings()
        {
            m_RootPath = GetStateValue(SessionRootPath) as string;
            m_ProductFamily = GetStateValue(SessionProductFamily) as string;			
            m_OutputMoniker = GetStateValue(SessionMoniker) as string;

            return base.RetrieveStateSettings();
        }

        /// <summary>
        /// This method is the "Next" button handler.  It moves to the next page where the result of
        /// creating a search form control is shown.
        /// </summary>
        /// <returns></returns>
        public Result OnNextButtonClicked()
        {
            Result res = Result.Success;

            string controlName = GetControlValue(SearchFormControl) as string;
            if (controlName != null)
            {
                controlName = controlName.Trim();
                if (controlName.IndexOf(" ") > -1 || controlName.IndexOfAny(Path.GetInvalidFileNameChars()) > -1)
                {
                    // Do not allow spaces or characters that are not valid in a file name in the control name.
                    string resultMsg = "";
                    ServerApplication.Strings.LoadLocalString(ref resultMsg, this, "SpacesNotAllowed");
                    res = OpenMessageBox(resultMsg, CmdShowMessageBox.MessageBoxType.Warning);
                    resultMsg = "";
                }
                else if (IsControlNameUnique(controlName))
                {
                    res = CreateSearchForm(controlName);

                    if (res.IsSuccess)
                    {

                        res = SetViewPage(PagePath + "/CreateAgencySearchFormSummary.aspx");

                    }
                }
                else
                {
                    string resultMsg = "";
                    ServerApplication.Strings.LoadLocalString(ref resultMsg, this, "SearchFormExists");
                    res = OpenMessageBox(resultMsg);
                    resultMsg = "";
                }
            }
            else
            {
                string resultMsg = "";
                ServerApplication.Strings.LoadLocalString(ref resultMsg, this, "SearchFormTitleControlNotFound");
                res = new Result(this, (long)ResultCodes.SearchFormEditBoxMissing, ResultSeverity.urgent, resultMsg);
            }

            return res;
        }

        /// <summary>
        /// This method is the "Edit Search Form" button handler.  After the applet has been created,
        /// this event can be used to open the applet with a pre-constructed moniker string.
        /// </summary>
        /// <returns></returns>
        public Result OnClickEditSearchForm()
        {
            Result res = Result.Success;

            // Both values are the same file name; the full path and the suffix are passed
            // separately to the editor.
            string dataSourceKey = m_OutputMoniker + ".ascx";

            string collLocn = GetPath() + dataSourceKey;

            string extSuffix = m_OutputMoniker + ".ascx";

            // We are calling the SearchFormEditorApplet, because it is extended to meet the type of "locked" we are expecting
            string titleText = "";
            ServerApplication.Strings.LoadLocalString(ref titleText, this, "EditSearchForm");
            res = CallChildApplet("Welririx.Content.Editor.SearchFormEditorApplet", null, new object[3] { collLocn, extSuffix, titleText });

            return res;
        }

        public Result OnClickCloseButton()
        {
            Result res = Result.Success;

            // Close the modal view, saving the output Moniker string.
            // The output moniker tells the CreateAgencySearchFormApplet caller name of the new "locked" search form file.
            CloseModalView(true, new object[1] { m_OutputMoniker });

            return res;
        }

        #endregion

        #region "Private Internal Methods"
        /// <summary>
        /// Always ends in "/" so file names can be appended directly.
        /// </summary>
        private string GetPath()
        {
            // Get the path to the output configuration file directory			
            string path = AgencyConfig.RelativeSourceFilePath + m_RootPath;
            if (!path.EndsWith("/"))
            {
                path += "/";
            }
            return path;
        }

        /// <summary>
        /// The CreateSearchForm method calls the generator to create a user control (it can be
        /// a search form control.
        /// </summary>
        /// <returns></returns>
        private Result CreateSearchForm(string controlName)
        {
            Result res = Result.Success;
            string moniker = Welririx.Core.ServerApplication.AgencyName + "_" + m_ProductFamily.Replace(".", "_") + "_" + controlName;
            string identity = null;
            AgencyConfig.GetIdentityNumberString(HttpContext.Current.Server.MapPath(GetPath()) + "\\bin\\", moniker.Replace(".", "_"), null, ref identity);

            // create the UserControlGenerator.
            // The UserConstraint is not needed to generate a search form.
            UserControlGenerator constraintGen = new UserControlGenerator(m_RootPath, m_ProductFamily, controlName, controlName);
            res = constraintGen.GenerateUserControlCode(Page, identity);
            if (res.IsSuccess)
            {
                res = constraintGen.CompileUserControlCode(identity);
            }
            if (res.IsSuccess)
            {
                SaveStateValue(SessionMoniker, moniker);
            }
            return res;
        }
        private bool IsControlNameUnique(string controlName)
        {
            // This method determines if the control is unique by checking the existance of
            // the user control files ("controlname".ascx, "controlname".ascx.cs in the 
            // autoexport directory under the application path.
            bool ret = true;

            string path = GetPath();
            // Example: agency "A", family "X.Y" and name "Form" give "A_X_Y_Form". Both the .ascx
            // and the .ascx.cs file block the name.
            string moniker = Welririx.Core.ServerApplication.AgencyName + "_" + m_ProductFamily.Replace(".", "_") + "_" + controlName;
            string exportedFilePath = System.Web.HttpContext.Current.Server.MapPath(path);
            if (System.IO.File.Exists(exportedFilePath + "\\" + moniker + ".ascx"))
            {
                // The file exists, return false.
                ret = false;
            }
            else if (System.IO.File.Exists(exportedFilePath + "\\" + moniker + ".ascx.cs"))
            {
                // The user control code behind file exists, return false.
                ret = false;
            }

            return ret;

        }
        #endregion

    }
}
