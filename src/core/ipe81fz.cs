using System;
namespace nsoftware.core
{
    /// <summary>
    /// One form field of a GISB post (name and value); the public DataElement wraps it. Both
    /// fields start as empty strings.
    /// </summary>
    internal class ipe81fz : ipe81a
    {
        private string name = "";
        private string value = "";
        public ipe81fz()
        {
        }
        public ipe81fz(String nameValue, String valueValue)
        {
            name = nameValue;
            value = valueValue;
        }
        public string b()
        {
            return name;
        }
        public string a()
        {
            return value;
        }
        public void a(String newName)
        {
            name = newName;
        }
        public void b(String newValue)
        {
            value = newValue;
        }
    }
}
