/*
 * Exception for a missing production batch, carrying a caller-supplied message.
 */
namespace Shared.Data.Exceptions;

public class ProductionBatchNotFoundException(string message) : Exception(message);
