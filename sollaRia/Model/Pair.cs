/*
 * A plain string key and value, used as the base of the list view item types.
 */
namespace sollaRia.Model
{
    public class Pair
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }
}
