namespace com.rendaria.lorroria.util {
    public static class MysqlUtil {
        /// <summary>Escapes the backslash and the LIKE wildcards % and _ so the text matches literally.</summary>
        public static string EscapeForLike(string text) {
            return text.Replace(@"\", @"\\").Replace("%", @"\%").Replace("_", @"\_");
        }
    }
}
