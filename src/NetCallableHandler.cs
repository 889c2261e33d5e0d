/*
 * Network request callbacks; only success receives a NetResponse argument.
 */
using LitJson;
using UnityEngine;

public interface NetCallableHandler
{
    void SuccessCallback(NetResponse response);

    void FailCallback();

    void FinalCallback();
}
