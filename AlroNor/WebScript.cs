/*
 * Holds a flat set of public text settings with no methods, constructor or checks, so the code
 * that fills an instance and the code that reads it decide what each value means.
 */
using System;

namespace AlroNor
{
    /// <summary>
    /// Every field starts as null because nothing here assigns it, so readers must test for null or
    /// depend on whatever populates the instance setting each one.
    /// </summary>
    public class WebScript
    {
        public string Url;
        public string Version;
        public string NameEditbox;
        public string PasswordEditBox;
        public string NewPasswordEditBox;
        public string NewPasswordConfirmEditBox;
        public string SecurityResponse1EditBox;
        public string SecurityResponse2EditBox;
        public string UpdateButton;
        public string LoginButton;
        public string UploadLink;
        public string UploadButton;
        public string DownloadLink;
        public string DownloadDirectory;
        public string UploadDirectory;
        /// <summary>
        /// Kept as text, not a number, and nothing here parses it, so a consumer wanting a numeric
        /// interval must convert it and decide what to do with empty or non-numeric text.
        /// </summary>
        public string TimerInterval;
        public string DownloadType;
        public string UploadEditboxName;
        public string FileDownloadCaption;
        public string FileDownloadSecurityCaption;
        public string SaveAsCaption;
        public string ChooseFileCaption;
        public string ChooseFileToUploadCaption;
        public string SaveButtonText;
        public string ChooseFileChild;
        public string OkButtonText;
        public string ListboxChild;
        public string OpenButtonText;
        public string DownloadCompleteText;
        public string DeleteAttribute;
        public string FileOptionAttribute;
        public string FileStatusDrop;
        public string FileStatusDefault;
        public string FileMaxDrop;
        public string FileMaxDefault;
        public string SearchFormName;
        public string SearchButtonName;
        public string ZipLabel;
        public string TrackingString;
        /// <summary>
        /// Also text rather than a number, so any length comparison built on it needs a parse that
        /// can fail.
        /// </summary>
        public string TrackingNumberLength;
        public string TestingUrl;
        public string ValidationError;
        public string InvalidUsername;
        public string PasswordExpired;
        public string PasswordBlank;
        public string AutoCompleteCaption;
        public string DigitalCertCaption;
        public string MsIeWarningCaption;
        public string IeMessageCaption;
        public string WindowsIeCaption;
        public string MessageFromWebpageCaption;
        public string SecurityAlertCaption;
        public string YesButtonText;
        public string NoButtonText;
        public string CancelButtonText;
        public string CloseButtonText;
    }
}
