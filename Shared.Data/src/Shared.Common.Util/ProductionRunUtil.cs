/*
 * Dotted include paths for loading a production run with its grader, status, batches, products
 * with BOM and packaging lines, and supplies. The supply status, lot product and component
 * products that ProductionReplenishmentService reads are among them.
 */
namespace Shared.Common.Util;

public static class ProductionRunUtil
{
    /// <summary>
    /// A dotted path also loads every navigation along it, so only the deepest path of each chain
    /// needs listing.
    /// </summary>
    public static readonly string[] Includes =
    [
        "EggGrader",
        "ProductionRunStatus",
        "ProductionBatches.PackingCenterLocation",
        "ProductionBatches.EggProductionSystem",
        "ProductionBatches.ProductionRunProductBatches",
        "ProductionBatches.ProductionRunSupplyBatches",
        "ProductionRunProducts.Product.UOM",
        "ProductionRunProducts.BOM.Lines.Product.ProductType",
        "ProductionRunProducts.BOM.Lines.Product.UOM",
        "ProductionRunProducts.ProductPackaging.ProductPackagingLines.Product.ProductType",
        "ProductionRunProducts.ProductPackaging.ProductPackagingLines.Product.UOM",
        "ProductionRunSupplies.ProductionRunSupplyStatus",
        "ProductionRunSupplies.Pavillion",
        "ProductionRunSupplies.EggProductionSystem",
        "ProductionRunSupplies.Lot.Product.ProductType"
    ];
}
