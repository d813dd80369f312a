/*
 * Exception for a missing production run, carrying a caller-supplied message.
 */
namespace Shared.Data.Exceptions;

public class ProductionRunNotFoundException(string message) : Exception(message);
