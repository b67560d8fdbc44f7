/*
 * Closes two kinds of service client proxies and swallows any exception the close throws, logging
 * it at error level instead, so callers need no try/catch of their own.
 */
using System;
using System.ComponentModel.Composition;
using System.Security.Cryptography;
using log4net;

namespace cyroRel.API
{
    public static class NorneniaWcFHelper
    {
        /// <summary>
        /// One logger shared by both methods, named by a fixed string.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger("cyroRel.API.NorneniaWcFHelper");
        public static void Close(this UnifyWcfService.UnifyWcfClient wcfProxy)
        {
            try
            {
                wcfProxy.Close();
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    // When an inner exception exists it is logged first, then the outer one, so
                    // one failure can produce two error entries.
                    if (null != e.InnerException)
                        _log.ErrorFormat("Closing unifyWcfProxy\n{0}\n{1}", e.InnerException.Message, e.InnerException.StackTrace);
                    _log.ErrorFormat("Closing unifyWcfProxy\n{0}\n{1}", e.Message, e.StackTrace);
                }
            }
        }

        /// <summary>
        /// Same handling as the other overload; only the logged message text differs.
        /// </summary>
        public static void Close(this Service.NorneniaWCFClient wcfProxy)
        {
            try
            {
                wcfProxy.Close();
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    if (null != e.InnerException)
                        _log.ErrorFormat("Closing wcfProxy\n{0}\n{1}", e.InnerException.Message, e.InnerException.StackTrace);
                    _log.ErrorFormat("Closing wcfProxy\n{0}\n{1}", e.Message, e.StackTrace);
                }
            }
        }
    }
}
