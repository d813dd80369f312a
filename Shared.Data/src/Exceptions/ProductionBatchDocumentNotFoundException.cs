/*
 * Exception with no message of its own, for a missing production batch document.
 */
namespace Shared.Data.Exceptions;

public class ProductionBatchDocumentNotFoundException : Exception;
