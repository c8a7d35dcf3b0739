/*
 * A plain record pairing a string key and value with an integer priority.
 */
namespace Control.ViewModel
{
    class ListItem
    {
        public string Key;
        public string Value;
        public int Priority;
    }
}
