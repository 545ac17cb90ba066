/*
 * Loads an assembly by name from a given folder by setting up a new application domain named
 * Sandbox whose base directory is that folder, creating a SandBoxer instance there and asking it
 * to call Assembly.Load.
 */
using System;
using System.IO;
using System.Security;
using System.Security.Policy;
using System.Security.Permissions;
using System.Reflection;
using System.Runtime.Remoting;
using System.Web;


namespace CaldeLin.Imaging.Basic
{
    [Serializable]
    public class SandBoxer
    {
        public static System.Reflection.Assembly GetAssembly(String untrustedAssembly, String pathToUntrusted)
        {
            // Removes every ".dll" in the name, e.g. "Codec.dll" becomes "Codec", because
            // Assembly.Load expects a display name, not a file name.
            untrustedAssembly = untrustedAssembly.Replace(".dll", "");
            AppDomainSetup adSetup = new AppDomainSetup();
            adSetup.ApplicationBase = System.IO.Path.GetFullPath(pathToUntrusted);

            PermissionSet permSet = new PermissionSet(PermissionState.Unrestricted);
            permSet.AddPermission(new System.Security.Permissions.SecurityPermission(SecurityPermissionFlag.Execution));

            // Named with the stripped assembly name and a default Version, and passed as the new
            // domain's full-trust list.
            StrongName fullTrustAssembly = new StrongName(new StrongNamePublicKeyBlob(new byte[5]), untrustedAssembly, new Version());

            AppDomain newDomain = AppDomain.CreateDomain("Sandbox", null, adSetup, permSet, fullTrustAssembly);
            // Instantiates SandBoxer in the new domain from this assembly's own module file.
            ObjectHandle handle = Activator.CreateInstanceFrom(
                newDomain, typeof(SandBoxer).Assembly.ManifestModule.FullyQualifiedName,
                typeof(SandBoxer).FullName);


            SandBoxer newDomainInstance = (SandBoxer)handle.Unwrap();
            return newDomainInstance.ExecuteUntrustedCode(untrustedAssembly);
        }

        public System.Reflection.Assembly ExecuteUntrustedCode(string assemblyName)
        {
            System.Reflection.Assembly assembly = System.Reflection.Assembly.Load(assemblyName);
            return assembly;
        }

    }
}
