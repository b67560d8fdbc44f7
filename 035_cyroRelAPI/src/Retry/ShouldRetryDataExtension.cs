/*
 * Null-tolerant accessors: a null ShouldRetryData reads as FirstRetry and gets created when state
 * is set.
 */
namespace cyroRel.API.Retry
{
    public static class ShouldRetryDataExtension
    {
        public static RetryState GetState(this ShouldRetryData data)
        {
            if (data == null)
                return RetryState.FirstRetry;

            return data.State;
        }

        public static ShouldRetryData SetState(this ShouldRetryData data, RetryState state)
        {
            if (data == null)
                data = new ShouldRetryData();

            data.State = state;

            // Callers must keep this result when passing null.
            return data;
        }
    }
}
