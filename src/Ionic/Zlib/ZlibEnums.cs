/*
 * Internal state and option enums for the deflate/zlib code, plus the public compression mode,
 * flush type and strategy choices.
 */
namespace Ionic.Zlib
{
    internal enum BlockState {
        NeedMore = 0,
        BlockDone,
        FinishStarted,
        FinishDone,
    }

    internal enum DeflateFlavor {
        Store,
        Fast,
        Slow,
    }

    internal enum ZlibStreamFlavor {
        ZLIB = 1950,
        DEFLATE = 1951,
        GZIP = 1952,
    }

    /// <summary>
    /// Compress is zero, so a default CompressionMode is Compress.
    /// </summary>
    public enum CompressionMode {
        Compress  =  0,
        Decompress = 1,
    }

    public enum FlushType { None, Partial, Sync, Full, Finish }

    public enum CompressionStrategy {
        Default  = 0,
        Filtered = 1,
        HuffmanOnly = 2,
    }
}
