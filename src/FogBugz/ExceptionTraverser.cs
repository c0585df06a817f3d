using System;
using System.Text;

namespace FogBugz
{
    public static class ExceptionTraverser
    {
        /// <summary>
        /// The exception's type and the method that threw it, so the same fault from the same place
        /// always gives the same title.
        /// </summary>
        public static string UniqueTitleFromException(Exception ex)
        {
            return ex.GetType().FullName + " in " + ex.TargetSite.DeclaringType.FullName + "." + ex.TargetSite.Name;
        }

        /// <summary>
        /// Type, message and stack trace of the exception and of each inner exception.
        /// </summary>
        public static string StringFromException(Exception ex)
        {
            StringBuilder text = new StringBuilder();
            for (; ex != null; ex = ex.InnerException)
                text.AppendLine(ex.GetType().FullName + ": " + ex.Message).AppendLine(ex.StackTrace).AppendLine();
            return text.ToString();
        }
    }
}
