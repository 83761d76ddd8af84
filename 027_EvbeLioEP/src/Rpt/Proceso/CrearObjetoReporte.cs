using System;
using System.IO;
using System.Reflection;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.Proceso
{
    /// <summary>
    /// Crea por nombre la clase de un reporte (EspacioNombres + "." + Tipo, p.ej. EvbeLio.Rpt.CL.SabanaNominaV3)
    /// con su constructor (Motor). Busca primero el ensamblado EspacioNombres.dll junto al ejecutable,
    /// como el cargador de FM, y si no esta, en los ensamblados ya cargados (la libreria EvbeLio). Crea igual los procesos
    /// de importacion (IArchivoImportacion) que ImportarDatosPrc lee de ProcesoGrupoEnsambladoDet_TH.
    /// </summary>
    public class CrearObjetoReporte : BasePrc
    {
        public CrearObjetoReporte(Motor MotorBD)
            : base(MotorBD)
        {
        }

        public IArchivosPLanos ObtenerInstanciaDinamica(string EspacioNombres, string Tipo, Motor MotorBD)
        {
            return (IArchivosPLanos)CrearInstancia(EspacioNombres, Tipo, MotorBD);
        }

        public IArchivosPLanosGestorConsulta ObtenerInstanciaDinamicaGestor(string EspacioNombres, string Tipo, Motor MotorBD)
        {
            return (IArchivosPLanosGestorConsulta)CrearInstancia(EspacioNombres, Tipo, MotorBD);
        }

        public IArchivoImportacion ObtenerInstanciaImportacion(string EspacioNombres, string Tipo, Motor MotorBD)
        {
            return (IArchivoImportacion)CrearInstancia(EspacioNombres, Tipo, MotorBD);
        }

        private static object CrearInstancia(string EspacioNombres, string Tipo, Motor MotorBD)
        {
            string sClase = EspacioNombres + "." + Tipo;
            Type tipoReporte = null;

            string sRutaEnsamblado = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, EspacioNombres + ".dll");
            if (File.Exists(sRutaEnsamblado))
                tipoReporte = Assembly.LoadFrom(sRutaEnsamblado).GetType(sClase);

            if (tipoReporte == null)
            {
                foreach (Assembly ensamblado in AppDomain.CurrentDomain.GetAssemblies())
                {
                    tipoReporte = ensamblado.GetType(sClase);
                    if (tipoReporte != null) break;
                }
            }

            if (tipoReporte == null) throw new ApplicationException("No se puede encontrar la clase " + sClase);

            return Activator.CreateInstance(tipoReporte, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { MotorBD }, null);
        }
    }
}
