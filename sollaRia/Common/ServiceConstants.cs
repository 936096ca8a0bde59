/*
 * Holds app-wide settings: relative API and upload paths, remote host and port, user-facing error
 * messages and service keys. Most are public static fields that any code can reassign at runtime,
 * while those marked const or readonly cannot change. The photo paths are built from mainImageURL
 * once, when the class is first initialised, so a later change to mainImageURL does not reach
 * them.
 */
using System;

namespace sollaRia.Common
{
    public class ServiceConstants
    {
        /// <summary>
        /// Reads DateTime.Now on each access, so the end year always follows the device clock.
        /// </summary>
        public static string CopyrightText { get { return string.Format("Copyright © Evmemex 2010 - {0}. All rights reserved.", DateTime.Now.Year); } }

        public static string ApplicationName = "renlelio Student";
        public static string ServiceURL { get { return "api/index.php?Parent_App/"; } }
        public static string mainURL = "api/index.php?student";

        public static string mainImageURL = "uploads/";
        public static string optionphotoURL = mainImageURL + "quiz_options/";
        public static string questionphotoURL = mainImageURL + "quiz_question/";
        public static string studentphotoURL = mainImageURL + "student_image/";
        public static string businessphotoURL = mainImageURL + "business_unit_image/";

        /// <summary>
        /// Const values are copied into the code that uses them when it is compiled, so changing
        /// one means rebuilding that code.
        /// </summary>
        public const string ConnectionString = "Endpoint=sb://<service-bus-namespace>.servicebus.windows.net/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<shared-access-key>";
        public const string NotificationHubPath = "iLM 365";

        public static string RemoteHost = "cloud.schoolportal.example";
        /// <summary>
        /// 443 is the standard HTTPS port.
        /// </summary>
        public static int RemotePort = 443;
        public static string SchoolListURL = "https://cloud.example/renlelio/";
        public static readonly string NetworkHost = "www.google.com";

        public const string AndroidMapKey = "<android-maps-api-key>";
        public const string AppleMapKey = "<ios-maps-api-key>";

        public static readonly string ErrorMessage = "Something Wrong with System. Please Contact Administration";
        public static readonly string DataErrorMessage = "There might be issue with your internet connection. Please check your internet first and try again.";
        public static readonly string ServerErrorMessage = "SNR Error. Please Contact Administration";

        public static string FCMURL = "index.php?Fcm/admin_fcm_register_v2";

        public static readonly string SyncfusionLicenseKey = "<syncfusion-license-key>";

        public static readonly string AppCenterKey_ios = "<appcenter-ios-app-secret>";
        public static readonly string AppCenterKey_android = "<appcenter-android-app-secret>";
    }
}
