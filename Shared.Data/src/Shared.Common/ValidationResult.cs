/*
 * Outcome of a validation. Reason carries the message when it fails.
 */
namespace Shared.Common;

public record ValidationResult(bool IsValid, string? Reason = null);
