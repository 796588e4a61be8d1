/*
 * Models a label with up to three named ancestors and builds a readable path string from their
 * names.
 */
using System;
using System.Text;

namespace Meldania.CallCenter.Contracts.EmailProcessing;

public record Label(int Id, string Name, int? ParentId, string ParentName, int? GrandParentId, string GrandParentName, int? GreatGrandParentId, string GreatGrandParentName, DateTimeOffset CreatedOn, string Description)
{
    public string BreadCrumbString
    {
        get
        {
            // Joins each non-null ancestor name, outermost first, each followed by ": ", then ends
            // with Name. For example, with GreatGrandParentName null, GrandParentName "A",
            // ParentName "B" and Name "C", the result is "A: B: C".
            var breadCrumbString = new StringBuilder();
            // Only the names are tested, so an ancestor with an id but a null name is left out of
            // the path.
            if (GreatGrandParentName is not null)
            {
                breadCrumbString.Append($"{GreatGrandParentName}: ");
            }

            if (GrandParentName is not null)
            {
                breadCrumbString.Append($"{GrandParentName}: ");
            }

            if (ParentName is not null)
            {
                breadCrumbString.Append($"{ParentName}: ");
            }

            // Name is appended without a check, so a null Name adds nothing and the result would
            // end with ": ".
            breadCrumbString.Append(Name);

            return breadCrumbString.ToString();
        }
    }
};
