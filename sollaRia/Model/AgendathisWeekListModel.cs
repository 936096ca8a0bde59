/*
 * Holds one row of a weekly agenda list as plain string properties, so every field, including the
 * date and both file fields, stays unparsed text.
 */
namespace sollaRia.Model
{
    public class AgendathisWeekListModel
    {
        public string Serial { get; set; }

        public string Subject { get; set; }

        public string Agenda { get; set; }

        public string Behaviour { get; set; }

        public string Date { get; set; }

        public string Agenda_File { get; set; }

        public string Extra_File { get; set; }

        public string Option { get; set; }

        public string Remarks { get; set; }
    }
}
