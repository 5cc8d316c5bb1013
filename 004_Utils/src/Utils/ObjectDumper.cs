/*
 * Builds a debug text of an object: its type name, then one indented "Name: value" line for each
 * public instance property, with null values shown as "null".
 */
namespace Utils
{
    using System.Reflection;
    using System.Text;

    public static class ObjectDumper
    {
        /// <summary>
        /// "Name: value" for each public property of the object, one a line.
        /// </summary>
        public static string WriteToString(object element)
        {
            if (element == null)
            {
                return "null";
            }

            var result = new StringBuilder(element.GetType().Name);
            foreach (PropertyInfo property in element.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Indexers are skipped because GetValue without index arguments would throw for
                // them.
                if (property.GetIndexParameters().Length == 0)
                {
                    result.AppendFormat("\r\n  {0}: {1}", property.Name, property.GetValue(element, null) ?? "null");
                }
            }

            return result.ToString();
        }
    }
}
