// Stand-in for the host's Dynamicweb.Extensibility.AddIns namespace: add-ins are the concrete
// classes of the loaded assemblies that derive from a base type.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dynamicweb.Extensibility.AddIns
{
    public static class AddInManager
    {
        public static IEnumerable<Type> GetAddInClasses(Type baseType)
        {
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(assembly => !assembly.IsDynamic)
                .SelectMany(assembly => assembly.GetTypes())
                .Where(type => !type.IsAbstract && type.IsSubclassOf(baseType));
        }

        public static object CreateAddInInstance(Type type, params object[] args)
        {
            return Activator.CreateInstance(type, args);
        }
    }
}
