using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Lantedor.QualaZo.Common.Reflection
{
    /// <summary>
    /// Class factory
    /// </summary>
    public static class ClassFactory<T> where T : class
    {
        private static readonly byte[] PublicKeyQualaZo = { /* public key placeholder */ };

        private static readonly byte[] PublicToken = { /* public key placeholder */ };

        /// <summary>
        /// Creates an instance of object of type &lt;T&gt; given a path and arguments.
        /// </summary>
        /// <param name="relativePath">Relative path to class</param>
        /// <param name="args">Arguments</param>
        /// <returns>Instance</returns>
        public static T Create(string relativePath, params object[] args)
        {
            Assembly lAssembly = GetAssembly(relativePath);
            Type lResultType = typeof(T);
            Type lType = FindBestTypeThatIsAssignableTo(lAssembly, lResultType);
            if (lType == null)
            {
                throw new Exception("Cannot find type in assembly " + relativePath + " that is compatible with " + lResultType);
            }
            return Create(lType, args);
        }

        /// <summary>
        /// Gets the assembly from the given relative path
        /// </summary>
        /// <param name="pRelativePath"> Relative path of the Assembly</param>
        /// <returns> the assembly</returns>
        public static Assembly GetAssembly(string pRelativePath)
        {
            string assemblyLocation = Assembly.GetExecutingAssembly().Location;
            string folderPath = Path.GetDirectoryName(assemblyLocation);

            string pathInFolderQualaZo = Path.Combine(folderPath, pRelativePath);
            string pathInFolderQualaZoLpr = Path.Combine(folderPath, @"bin\" + pRelativePath);
            string pathInFolderQualaZoLprBackup = Path.Combine(folderPath, @"LPR\" + pRelativePath);

            Assembly lAssembly = null;
            if (File.Exists(pathInFolderQualaZo))
                lAssembly = Assembly.LoadFile(pathInFolderQualaZo);
            else if (File.Exists(pathInFolderQualaZoLpr))
                lAssembly = Assembly.LoadFile(pathInFolderQualaZoLpr);
            else if (File.Exists(pathInFolderQualaZoLprBackup))
                lAssembly = Assembly.LoadFile(pathInFolderQualaZoLprBackup);

            if (lAssembly == null)
                throw new FileNotFoundException(string.Format("Cannot load class at Path: {0} and subdirectories bin\\ or LPR\\", pathInFolderQualaZo));

            return lAssembly;
        }

        /// <summary>
        /// checks if the publicKey of the assembly is correct
        /// </summary>
        /// <param name="assembly">an assembly</param>
        /// <returns>true if it is the correct signature</returns>
        public static bool IsSignatureValid(Assembly assembly)
        {
            byte[] assemblyPublicKey = assembly.GetName().GetPublicKey();
            return IsSignatureValid(assemblyPublicKey, PublicToken)
                    || IsSignatureValid(assemblyPublicKey, PublicKeyQualaZo);
        }

        /// <summary>
        /// Compare two keys word by word
        /// </summary>
        /// <param name="key1">first key</param>
        /// <param name="key2">second key</param>
        /// <returns>true if the keys are equal</returns>
        private static bool IsSignatureValid(IList<byte> key1, IList<byte> key2)
        {
            if (key1.Count != key2.Count)
            {
                return false;
            }

            for (int i = 0; i < key1.Count; ++i)
            {
                if (key1[i] != key2[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Creates a new object from Type and Arguments
        /// </summary>
        /// <param name="pType">Type to instantiate</param>
        /// <param name="pArgs">Arguments of the constructor</param>
        /// <returns>Instance</returns>
        private static T Create(Type pType, object[] pArgs)
        {
            var lResult = (T)Activator.CreateInstance(pType, pArgs);
            if (lResult == null)
            {
                throw new Exception(string.Format("Cannot create an instance of {0}", pType.Name));
            }
            return lResult;
        }

        private static Type FindBestTypeThatIsAssignableTo(Assembly pAssembly, Type pAssignType)
        {
            List<Type> lTypes = FindTypesThatAreAssignableTo(pAssembly, pAssignType);
            if (lTypes.Count == 0)
            {
                return null;
            }

            if (lTypes.Count == 1)
            {
                return lTypes[0];
            }

            // Find the type that all the other candidates are assignable to.
            Type lBestType = null;
            foreach (Type lType in lTypes)
            {
                if (lType.IsAbstract)
                {
                    continue;
                }
                bool lIsWinner = true;
                foreach (Type lType2 in lTypes)
                {
                    if (lType.FullName == lType2.FullName || lType2.IsAbstract)
                    {
                        continue;
                    }
                    if (!lType.IsAssignableFrom(lType2))
                    {
                        lIsWinner = false;
                    }
                }

                if (lIsWinner)
                {
                    if (lBestType != null)
                    {
                        throw new Exception("More than one type in " + pAssembly.FullName + " that implements " + pAssignType.Name + " : " + lBestType + " and " + lType.Name);
                    }
                    lBestType = lType;
                }
            }
            if (lBestType == null)
            {
                throw new Exception("More than one type in " + pAssembly.FullName + " that implements " + pAssignType.Name + ", at least " + lTypes[0] + " and " + lTypes[1]);
            }
            return lBestType;
        }

        private static List<Type> FindTypesThatAreAssignableTo(Assembly pAssembly, Type pAssignType)
        {
            var lResult = new List<Type>();

            foreach (Type lType in pAssembly.GetTypes())
            {
                if (!lType.IsInterface &&
                    pAssignType.IsAssignableFrom(lType))
                {
                    lResult.Add(lType);
                }
            }
            return lResult;
        }
    }
}
