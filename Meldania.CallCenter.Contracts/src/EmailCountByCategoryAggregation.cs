/*
 * Wraps a read-only list of per-category date and count entries as one result.
 */
using System.Collections.Generic;

namespace Meldania.CallCenter.Contracts.EmailProcessing;

public record EmailCountByCategoryAggregation(
    IReadOnlyList<CategoryIdWithDateAndCount> Categories);
