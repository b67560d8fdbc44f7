/*
 * Wraps the platform's cryptographic generator to offer Random-style integer and double methods.
 * Every method draws fresh bytes from the single inner generator, which is disposed along with
 * this object.
 */
using System.Security.Cryptography;

namespace cyroRel.Web.Domain.Helpers;

public class SecureRandom : RandomNumberGenerator {

    private readonly RandomNumberGenerator rng = Create();

    public int Next() {
        var data = new byte[4];
        rng.GetBytes(data);
        // Masking the sign bit maps the four random bytes to 0..int.MaxValue, so the result is
        // never negative.
        var value = BitConverter.ToInt32(data, 0) & int.MaxValue;
        return value;
    }

    public int Next(int maxValue) {
        // A negative maxValue makes minValue 0 greater than it, so the call throws.
        return Next(0, maxValue);
    }

    public int Next(int minValue, int maxValue) {
        if (minValue > maxValue) {
            throw new ApiException("SecureRandom minValue > maxValue", LoggingEvents.ARGUMENTERROR);
        }
        // Computing in double avoids int overflow of maxValue - minValue. The range is [minValue,
        // maxValue), and equal bounds return minValue. Example: 5..10 with 0.5 gives floor(7.5) =
        // 7.
        return (int)Math.Floor((minValue + ((double)maxValue - minValue) * NextDouble()));
    }

    public double NextDouble() {
        var data = new byte[4];
        rng.GetBytes(data);
        // Dividing by 2^32 instead of uint.MaxValue keeps the result strictly below 1.0.
        var value = BitConverter.ToUInt32(data, 0) / (uint.MaxValue + 1.0);
        return value;
    }

    public override void GetBytes(byte[] data) {
        rng.GetBytes(data);
    }

    protected override void Dispose(bool disposing) {
        rng.Dispose();
        base.Dispose(disposing);
    }
}
