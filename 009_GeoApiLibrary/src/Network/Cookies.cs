using System;
using System.Collections;
using System.Linq;
using System.Net;
using System.Reflection;

namespace GeoApiLibrary.Network
{
    public sealed class Cookies
    {
        public CookieContainer Container { get; private set; }

        public Cookies()
        {
            Container = new CookieContainer();
        }

        /// <summary>
        /// ResponseUrl must be non-null here. After each batch the dot-prefixed domains are copied
        /// again.
        /// </summary>
        public void AddFrom(Uri responseUrl, CookieCollection cookies)
        {
            foreach (Cookie cookie in cookies)
            {
                Container.Add(responseUrl, cookie);
            }
            BugFixCookieDomain();
        }                

        /// <summary>
        /// Иногда сервер возвращает куки с доменом начиная от ".". В этом случае CookieContainer их отбрасывает, не сохраняя.
        /// Чтобы пофиксить этот баг, мы должны вручную скопировать куки, убрав начальную точку из имени домена
        /// </summary>
        private void BugFixCookieDomain()
        {
            // Reads the container's private domain table by field name, so this depends on that
            // internal field existing.
            var table = (Hashtable)Container.GetType().InvokeMember("m_domainTable", BindingFlags.NonPublic | BindingFlags.GetField | BindingFlags.Instance, null, Container, new object[] { });
            foreach (var key in table.Keys.OfType<string>().ToList())
            {
                // Only keys starting with '.' are copied. The same entry object is stored under
                // the key without the dot, and an existing undotted key is never overwritten.
                if (key[0] != '.') continue;
                var newKey = key.Remove(0, 1);
                if (!table.ContainsKey(newKey)) table[newKey] = table[key];
            }
        }
    }
}
