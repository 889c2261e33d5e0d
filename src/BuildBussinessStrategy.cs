/*
 * Builds a business cabin: after the builder permission check passes, it runs the base coin check
 * and purchase request.
 */
using UnityEngine;

public class BuildBussinessStrategy : BuildStrategy
{
	public BuildBussinessStrategy(ClosedCabinBehavior closeCabin)
		: base(closeCabin)
	{

	}

    public override void BuildCabin()
    {
        if (!PermitBuildCabin())
        {
            return;
        }
        PurchaseCabin();
    }
}
