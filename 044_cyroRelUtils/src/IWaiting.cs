using System;
using System.Threading.Tasks;

namespace cyroRel.Utils
{
    /// <summary>
    /// Waiting that can be replaced (see DefaultWaiting).
    /// </summary>
    public interface IWaiting
    {
        Task Delay(TimeSpan delay);

        void Sleep(TimeSpan delay);
    }
}
