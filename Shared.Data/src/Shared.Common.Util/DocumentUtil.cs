/*
 * Dotted include paths for loading a document with its series, locations, lines and their lot and
 * batch allocations.
 */
namespace Shared.Common.Util;

public static class DocumentUtil
{
    public static readonly string[] DocumentLPIncludes =
    [
        "Series",
        "OriginLocation",
        "DestinationLocation",
        "DocumentLines.Product",
        "DocumentLines.DocumentLineAllocations.Lot",
        "DocumentLines.DocumentLineAllocations.ProductionBatch"
    ];
}
