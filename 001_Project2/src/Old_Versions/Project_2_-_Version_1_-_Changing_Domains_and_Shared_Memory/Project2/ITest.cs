/*
 * Declares a contract for objects that return an AppDomain and run a check giving true or false.
 */
using System;

namespace ChildAppDomain
{
    public interface ITest
    {
        AppDomain getMyDomain();

        bool runTest();
    }
}
