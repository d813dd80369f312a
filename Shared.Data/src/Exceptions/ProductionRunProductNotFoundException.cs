/*
 * Exception with no message of its own, for a missing production run product.
 */
namespace Shared.Data.Exceptions;

public class ProductionRunProductNotFoundException : Exception;
