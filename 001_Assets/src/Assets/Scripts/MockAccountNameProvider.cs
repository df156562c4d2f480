/*
 * Registers itself on Start as the IAP manager's account name provider, which returns the
 * inspector-set TestName.
 */
using UnityEngine;
using Brarator.Unity;
using Brarator.Unity.Purchasing;

public class MockAccountNameProvider : MonoBehaviour, ISbAccountNameProvider
{
    public string TestName = "TestAccontName";

    public string AccountName
    {
        get { return TestName; }
    }

    void Start ()
    {
        SbManager<SbIapManager>.Instance.AccountNameProvider = this;
    }
}
