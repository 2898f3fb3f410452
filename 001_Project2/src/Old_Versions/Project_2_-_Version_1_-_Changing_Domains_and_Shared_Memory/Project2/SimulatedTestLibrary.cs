/*
 * Implements a test object that records the application domain it was created in and passes its
 * test when its string method returns a fixed expected value.
 */
using System;

namespace ChildAppDomain
{
    public class CodeSpoofer : MarshalByRefObject, ITest
    {
        /// <summary>
        /// Set in the constructor, so it reports the domain where this object was created.
        /// </summary>
        private AppDomain myDomain;

        public CodeSpoofer()
        {
            Console.WriteLine("Constructing CodeSpoofer Simulated Test Library.");
            myDomain = AppDomain.CurrentDomain;
        }

        public String spoof()
        {
            Console.WriteLine("Spoofing a string from the Simulated Test Library.");
            return "the_secret_code!";
        }

        public AppDomain getMyDomain()
        {
            return myDomain;
        }

        public bool runTest()
        {
            String expected = "the_secret_code!";
            String actual = spoof();
            // Passes only while spoof returns exactly the same literal as expected.
            return actual.Equals(expected);
        }
    }
}
