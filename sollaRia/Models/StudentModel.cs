/*
 * Holds a student's login and profile data for Newtonsoft deserialization. email and password
 * carry no JsonProperty, so they bind by property name. Every other member is tied to an explicit
 * JSON key, and several of those keys differ from the property names. Profile fields are strings,
 * while homework, circular, agenda, attendance and quiz are integers. System.Net.Http is imported,
 * but nothing in the class uses it.
 */
using System;
using System.Net.Http;

namespace sollaRia.Models {
    public class StudentModel {
        public String email {
            get;
            set;
        }

        public String password {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty ("student_id")]
        public String student_id {
            get;
            set;
        }

        /// <summary>
        /// The JSON key unit_name feeds school_name. Renaming the property is safe, but changing
        /// the attribute text breaks the binding.
        /// </summary>
        [Newtonsoft.Json.JsonProperty ("unit_name")]
        public String school_name {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty ("company_id")]
        public String company_id {
            get;
            set;
        }

        /// <summary>
        /// The logo key fills school_icon, which is another case where the key and the property
        /// name differ.
        /// </summary>
        [Newtonsoft.Json.JsonProperty ("logo")]
        public string school_icon {
            get;
            set;
        }

          [Newtonsoft.Json.JsonProperty("unit_id")]
        public string unit_id
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty("name")]
        public String name
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty ("photo")]
        public string photo {
            get;
            set;
        }

         [Newtonsoft.Json.JsonProperty ("school_id")]
        public string school_id {
            get;
            set;
        }

        /// <summary>
        /// The class key binds to classs through this attribute.
        /// </summary>
        [Newtonsoft.Json.JsonProperty ("class")]
        public string classs {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty ("class_id")]
        public string class_id {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty ("section")]
        public string section {
            get;
            set;
        }

         [Newtonsoft.Json.JsonProperty("gender")]
        public string gender { get; set;}
        
         [Newtonsoft.Json.JsonProperty("birth_date")]
        public string birth_date { get; set;}
        
         [Newtonsoft.Json.JsonProperty("blood")]
        public string blood { get; set;}
        
         [Newtonsoft.Json.JsonProperty("nationality")]
        public string nationality { get; set;}
        
         /// <summary>
         /// These five counters are ints. A null or non-numeric JSON value for any of them makes
         /// deserialization throw, while an absent key leaves zero.
         /// </summary>
         [Newtonsoft.Json.JsonProperty("homework")]
        public int homework { get; set; }
        
         [Newtonsoft.Json.JsonProperty("circular")]
        public int circular { get; set; }
        
         [Newtonsoft.Json.JsonProperty("agenda")]
        public int agenda { get; set; }
        
         [Newtonsoft.Json.JsonProperty("attendance")]
        public int attendance { get; set; }
        
         [Newtonsoft.Json.JsonProperty("quiz")]
        public int quiz { get; set; }
    }
}
