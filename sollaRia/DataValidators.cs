/*
 * Checks user-entered strings. Every check except the password one first rejects null, empty or
 * whitespace-only text through IsValid. An email passes if MailAddress can parse it. Digits must
 * be only 0 to 9. GetValidData swaps unusable text for a fallback label.
 */
using System;
using System.Net.Mail;
using System.Text.RegularExpressions;

namespace sollaRia
{
	public class DataValidators
	{
		static string DigitsPattern = @"^[0-9]*$"; 

		public static bool isValidEmail(string email)
        {
            if (!IsValid(email))
            {
				return false;
            }
			
            try
            {
                MailAddress m = new MailAddress(email);

                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }
		
        public static bool isValidDigits(string digits)
        {
            // The pattern alone would accept an empty string, but IsValid rejects that first.
            return IsValid(digits) && Regex.IsMatch(digits,DigitsPattern);
        }

		public static bool isValidPassword(string password)
		{
			// Accepts 6 to 16 characters: "abcde" fails and "abcdef" passes.
			if((password.Length > 5) && (password.Length <= 16))
			{
				return true;
			}
			return false;
		}

		public static string GetValidData(string datastring)
		{
			if (IsValid(datastring))
			{
				return datastring;

			}
			return "Not Available";

		}

		public static bool IsValid(string str)
        {
            return ((!string.IsNullOrEmpty(str)) && !string.IsNullOrWhiteSpace(str));
        }

	}
}
