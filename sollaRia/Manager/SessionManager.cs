/*
 * Holds the user's login status, remember choice, password, email, session detail and session date
 * by passing each string to PersistentStorage under a fixed key. The class keeps no data of its
 * own, and every method is static. Each setter and its matching getter share one key, so a value
 * saved by one is read back only through the other. Callers choose the text format of each value,
 * such as what marks a user as logged in, and parse it themselves.
 */
namespace sollaRia.Manager
{
    public class SessionManager
    {
        #region Private Properties

        /// <summary>
        /// Storage keys, one per value. Changing a key's text means the getters no longer read
        /// values saved under the old text.
        /// </summary>
        private static string IS_LOGEDIN = "session";
        private static string IS_REMEMBER = "remember";
        private static string PASSWORD = "password";
        private static string EMAIL = "email";
        private static string SESSION_DETAIL = "session_detail";
        private static string SESSION_DATE = "session_date";

        #endregion

        #region Public Method

        /// <summary>
        /// Saves the login status exactly as given, with no check on its content; getIsLogedIn
        /// returns the string last saved here.
        /// </summary>
        public static void setIsLogedIn(string isLogedIn)
        {
            PersistentStorage.Save(IS_LOGEDIN, isLogedIn);
        }

        //Get User's Login Status
        public static string getIsLogedIn()
        {
            return PersistentStorage.Load(IS_LOGEDIN);
        }

        //Save Remember State
        public static void setIsRemember(string isRemember)
        {
            PersistentStorage.Save(IS_REMEMBER, isRemember);
        }

        //Get Remember State
        public static string getIsRemember()
        {
            return PersistentStorage.Load(IS_REMEMBER);
        }

        //Save Password
        public static void setPassword(string password)
        {
            // The password is kept under its own key, apart from the email, so a caller updating
            // both must call both setters.
            PersistentStorage.Save(PASSWORD, password);
        }

        //Get Password which is stored
        public static string getPassword()
        {
            return PersistentStorage.Load(PASSWORD);
        }

        //Save Email
        public static void setEmail(string email)
        {
            PersistentStorage.Save(EMAIL, email);
        }

        //Get Email which is stored
        public static string getEmail()
        {
            return PersistentStorage.Load(EMAIL);
        }

        //Save Session Detail
        public static void setSessionDetail(string session_detail)
        {
            // Session detail and session date sit under separate keys, so saving one leaves the
            // other unchanged.
            PersistentStorage.Save(SESSION_DETAIL, session_detail);
        }

        //Get Session Detail
        public static string getSessionDetail()
        {
            return PersistentStorage.Load(SESSION_DETAIL);
        }

        //Save Session Date
        public static void setSessionDate(string session_date)
        {
            PersistentStorage.Save(SESSION_DATE, session_date);
        }

        //Get Session Date
        public static string getSessionDate()
        {
            return PersistentStorage.Load(SESSION_DATE);
        }

        #endregion
    }
}
