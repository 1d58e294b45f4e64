/*
 * Holds one name/value pair of strings, both empty by default. b() reads and a(String) writes the
 * name, while a() reads and b(String) writes the value.
 */
using System;
using nsoftware.core.j2cs;
namespace nsoftware.core
{
    internal class ipe81jh : ipe81a
    {
        private string name = "";
        private string value = "";
        public ipe81jh()
        {
        }
        public ipe81jh(String nameValue, String valueValue)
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
