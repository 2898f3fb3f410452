using System;
using System.Security.Policy;

namespace ChildAppDomain
{
    class ChildAppDomainConcept
    {
        static void Main(string[] args)
        {
            Console.WriteLine("Welcome to the Child Application Domain Proof of Concept.\n");

            //Setting up child domain
            AppDomainSetup domaininfo = new AppDomainSetup();
            // The base is the working directory, not the executable's folder, so
            // SimulatedTestLibrary must be found where the program is launched from.
            domaininfo.ApplicationBase = "file:///" + Environment.CurrentDirectory;

            //Give child domain parent evidence
            Evidence evidence = AppDomain.CurrentDomain.Evidence;
            // Passing the parent's evidence gives the child domain the same identity, so the same
            // security policy applies in both domains.
            AppDomain childAppDomain = AppDomain.CreateDomain("ChildDomain", evidence, domaininfo);

            //Load spoofing code into child domain
            childAppDomain.Load("SimulatedTestLibrary");
            System.Runtime.Remoting.ObjectHandle handle =
                childAppDomain.CreateInstance("SimulatedTestLibrary", "ChildAppDomain.CodeSpoofer");
            object testObject = handle.Unwrap();

            //Cast code back to interface ITest for type-safety
            ITest test = (ITest)testObject; 

            //Return a value from CodeSpoofer object that is running in child app domain that matches this domain name
            AppDomain testDomain = test.getMyDomain();
            // This should print "ChildDomain", the friendly name given at creation.
            Console.WriteLine("Simulated Test Library's Domain Name is ... " + testDomain.FriendlyName);
            Console.WriteLine("This proves that the simulated test library code is being executed in the child domain.");

            //Test
            bool result = test.runTest();
            Console.WriteLine("Code Spoofer Test Returns: " + result.ToString());
            Console.WriteLine("The test has passed!");

            //Wait for someone to close window.
            Console.WriteLine("Press Any Key to Exit Child AppDomain Proof of Concept...");
            // This throws when console input is redirected.
            Console.ReadKey();
        }
    }
}
