using Serilog;
using System;
using System.Threading.Tasks;
using cyroRel.Utils;

namespace cyroRel.Forms
{
    /// <summary>
    /// Jednoduchý cache pro hodnoty s expirací. Kontrola expirace probíhá pouze při čtení z cache.
    /// Zároveň umožňuje synchronizovat přístup k hodnotám uloženým v cache pomocí mutex semaphore tak,
    /// aby nebylo např. možné provést více requestů na server, které mají stejný dotaz, ale každá začne pracovat
    /// jen se svou hodnotou v cache.
    /// </summary>
    /// <typeparam name="T">Typ hodnot uložených v cache</typeparam>
    public class SimpleCache<T> : ISimpleCache<T>, IDisposable where T : class
    {
        private bool IsDisposed = false;

        public ISemaphoreHandler Semaphore { get; }
        public bool DisposeSemaphore { get; }
        private object Lock { get; }
        public TimeSpan Timeout { get; }
        public DateTime Expired { get; private set; }
        private T Values { get; set; }

        public static TimeSpan DefaultTimeout { get; } = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Konstruktor, který samostatně vytvoří <see cref="SemaphoreHandler"/> jako vlastní <see cref="Semaphore"/>. 
        /// Tento semaphore bude při Dispose(true) taky dispostnut.
        /// </summary>
        /// <param name="log">Logovací služba pro <see cref="SemaphoreHandler"/></param>
        /// <param name="semaphoreName">
        /// Název semaphore (zobrazí se v logu při vstupu do kritické sekce); 
        /// pokud není zadaná, pak je automaticky doložen na hodnotu "SimpleCache&lt;T&gt;"
        /// </param>
        /// <param name="timeout">
        /// <see cref="TimeSpan"/> určuje jak dlouho hodnoty v cache budou platit.
        /// Pokud není zadán, pak je použita <see cref="DefaultTimeout"/>.
        /// </param>
        public SimpleCache(Serilog.ILogger log, string semaphoreName = null, TimeSpan? timeout = null) :
            this(timeout, new SemaphoreHandler(log, semaphoreName ?? "SimpleCache<T>"), true)
        {

        }

        /// <summary>
        /// Konstruktor, který již do sebe dostane instanci <see cref="SemaphoreHandler"/> k synchronizaci zpřístupňování
        /// hodnot v cache. Proto se tento semaphore v metodě Dispose(true) nedisposuje.
        /// </summary>
        /// <param name="semaphore">
        /// Jako parametr lze zadat instanci <see cref="SemaphoreHandler"/>, anebo jakéhokoli jiného potomka <see cref="SemaphoreHandlerBase"/>
        /// </param>
        /// <param name="timeout">
        /// <see cref="TimeSpan"/> určuje jak dlouho hodnoty v cache budou platit.
        /// Pokud není zadán, pak je použita <see cref="DefaultTimeout"/>.
        /// </param>
        public SimpleCache(ISemaphoreHandler semaphore, TimeSpan? timeout = null) :
            this(timeout, semaphore, false)
        {

        }

        /// <summary>
        /// Timeout defaults to 30 seconds, and a null semaphore throws. DisposeSemaphore records
        /// whether this cache created the semaphore and so must dispose it.
        /// </summary>
        private SimpleCache(TimeSpan? timeout, ISemaphoreHandler semaphore, bool disposeSemaphore)
        {
            Semaphore = semaphore ?? throw new ArgumentNullException(nameof(semaphore));
            DisposeSemaphore = disposeSemaphore;
            Lock = new object();
            Timeout = timeout ?? DefaultTimeout;
        }

        /// <summary>
        /// Metoda kterou je vhodné používat, pokud při práci s cache potřebujeme synchronizovat přístup k hodnotám,
        /// abych se omezila možnost vícenásobného provedení stejné operace.
        /// Pokud je aktuálně v cache null, pak použije k naplnění cache
        /// a návratu hodnot předanou funkci/metodu.
        /// </summary>
        /// <param name="loader">Funkce vracející možný objekt</param>
        /// <returns>Objekt typu T nebo null</returns>
        public async Task<T> GetOrLoad(Func<Task<T>> loader)
        {
            // The semaphore is held across both the check and the load. Concurrent callers wait,
            // then find the value the first caller stored, so the loader runs once per expiry.
            if (loader == null) throw new ArgumentNullException(nameof(loader));

            using (await Semaphore.EnterAsync())
            {
                var val = Get();
                if (val != null)
                    return val;

                // A null result is stored but reads as empty, so the next call loads again.
                var newVal = await loader();
                Set(newVal);
                return newVal;
            }
        }

        public T Get()
        {
            lock (Lock)
            {
                // Expiry is checked only on read. For example, after Set at 10:00:00 with the
                // default timeout, reads return null once the clock passes 10:00:30.
                return Values == null || DateTime.Now > Expired ? null : Values;
            }
        }

        public void Set(T newValue)
        {
            lock (Lock)
            {
                Values = newValue;
                // Each Set restarts the full timeout, even when the value is the same.
                Expired = DateTime.Now.Add(Timeout);
            }
        }

        public void Flush()
        {
            lock (Lock)
            {
                Values = null;
                // MinValue makes every read treat the cache as expired.
                Expired = DateTime.MinValue;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                // Only a semaphore created by this cache is disposed. One passed in stays usable
                // by its other holders.
                if (disposing && DisposeSemaphore)
                    Semaphore.Dispose();

                IsDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
