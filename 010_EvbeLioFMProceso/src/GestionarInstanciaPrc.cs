/*
 * Both methods take the same steps and differ only in the interface the new object is cast to.
 * Each checks that the assembly file exists, loads it with Assembly.LoadFrom, and resolves the
 * class inside the EvbeLio.FM.Proceso namespace. It then constructs the class with the given Motor
 * as the single constructor argument.
 */
using EVROLIN.HG.BD;
using EvbeLio.FM.Modelo;
using System;
using System.IO;
using System.Reflection;
using EVROLIN.HG.Comun;


namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Creates exporters and processes by class name from EvbeLio.FM.Proceso.dll in the
    /// application base directory.
    /// </summary>
    public class GestionarInstanciaPrc
    {
        public IArchivoFM ObtenerInstanciaArchivo(string clase, Motor motor)
        {
            string ruta = AppDomain.CurrentDomain.BaseDirectory;
            var separador = Path.DirectorySeparatorChar;
            string rutaPlugin = ruta + separador.ToString();
            string nombreProceso = "EvbeLio.FM.Proceso";
            // A missing file raises ApplicationException before any load is tried.
            if (!File.Exists(rutaPlugin + nombreProceso + ".dll")) throw new ApplicationException("No se puede encontrar la clase " + nombreProceso + " en " + rutaPlugin);

            Assembly assembly = Assembly.LoadFrom(rutaPlugin + nombreProceso + ".dll");
            // An unknown class name makes GetType return null, and CreateInstance then throws
            // ArgumentNullException. A class without a constructor taking one Motor throws
            // MissingMethodException. A class that does not implement IArchivoFM fails the cast
            // with InvalidCastException.
            Type type = assembly.GetType(nombreProceso + "." + clase);

            object[] parametros = { motor };
            IArchivoFM instanciaClase = (IArchivoFM)Activator.CreateInstance(type, parametros);

            return instanciaClase;
        }
        public IProcesoFM ObtenerInstanciaProceso(string clase, Motor motor)
        {
            string ruta = AppDomain.CurrentDomain.BaseDirectory;
            var separador = Path.DirectorySeparatorChar;
            string rutaPlugin = ruta + separador.ToString();
            string nombreProceso = "EvbeLio.FM.Proceso";
            if (!File.Exists(rutaPlugin + nombreProceso + ".dll")) throw new ApplicationException("No se puede encontrar la clase " + nombreProceso + " en " + rutaPlugin);

            Assembly assembly = Assembly.LoadFrom(rutaPlugin + nombreProceso + ".dll");
            // Same lookup as ObtenerInstanciaArchivo, but the class must implement IProcesoFM.
            Type type = assembly.GetType(nombreProceso + "." + clase);

            object[] parametros = { motor };
            IProcesoFM instanciaClase = (IProcesoFM)Activator.CreateInstance(type, parametros);

            return instanciaClase;
        }
    }
}
