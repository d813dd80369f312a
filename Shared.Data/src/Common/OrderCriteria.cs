/*
 * Sort key that pairs a property-selecting expression with a direction, ascending by default.
 */
using System.ComponentModel;
using System.Linq.Expressions;

namespace Shared.Data.Common;

public record OrderCriteria<T>(Expression<Func<T, object>> Field, ListSortDirection Direction = ListSortDirection.Ascending);
