/*
 * Shapes the school policy response: a Response-derived list of Policy entries. Each entry has an
 * id, title, description, file and a fileview flag.
 */
using System;
using System.Collections.Generic;
using sollaRia.Models;

namespace sollaRia.Model
{
    public class PolicyModel : Response
    {
        public List<Policy> school_policy { get; set; }
    }

    public class Policy
    {
        public int id { get; set; }

        public string title { get; set; }

        public string description { get; set; }

        public string file { get; set; }

        public Boolean fileview { get; set; }
    }
}
