/*
 * Maps a JSON response's "path" string and "homework" list onto a Response subclass through
 * Newtonsoft.Json attributes.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace sollaRia.Models
{
    public class Agenda_Model : Response
    {

        [JsonProperty("path")]
        public string Path { get; set; }
       
        [JsonProperty("homework")]
        public List<AgendaList> agendaLists { get; set; }

    }
}
