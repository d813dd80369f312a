/*
 * Checks that a production run names an egg grader and a status. Either the foreign key or a
 * loaded navigation with an id is accepted, and the first one missing is reported.
 */
using Shared.Data.Entities;

namespace Shared.Common.Validators;

public class ProductionRunValidator
{
    public ValidationResult Validate(ProductionRun productionRun)
    {
        if (!productionRun.EggGraderId.HasValue && productionRun.EggGrader?.Id == null)
        {
            return new ValidationResult(false, "classificadora não definida");
        }

        if (!productionRun.ProductionRunStatusId.HasValue && productionRun.ProductionRunStatus?.Id == null)
        {
            return new ValidationResult(false, "estado não definido");
        }

        return new ValidationResult(true);
    }
}
