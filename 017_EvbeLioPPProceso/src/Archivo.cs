/*
 * Thin process layer over ArchivoBD for an employee's digital files. Each method opens its own
 * data object on the shared engine, makes one or two calls, and releases it before returning.
 */
namespace EvbeLio.PP.Proceso
{
    using System;

    using EVROLIN.HG.Comun;
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Proceso;
    using EvbeLio.PP.BD;
    using EvbeLio.PP.Modelo;

    /// <summary>
    /// Clase Proceso: ArchivoPrc
    /// </summary>
    public class Archivo : BasePrc
    {
        /// <summary>
        /// Constructor de la clase ArchivoPrc
        /// </summary>
        /// <param name="MotorBD">Motor de conexion a la base de datos</param>
        public Archivo(Motor MotorBD) : base(MotorBD)
        {
        }

        /// <summary>
        /// Two paths. With EsNuevoFolio, the file is added as a new folio under the given
        /// CodDatoDigital, which is returned unchanged. Otherwise a new file code is generated for
        /// the employee, the file is stored as folio 1 under it, and that code is returned; for
        /// example, a generated code 12 returns 12.
        /// </summary>
        public decimal InsertarDatoDigital(decimal CodEmpleado, object Archivo, string Descripcion, decimal CodDatoDigital, bool EsNuevoFolio)
        {
            decimal NuevoArchivo;
            ArchivoBD oArchivoBD = new ArchivoBD(this.Motor);

         
            decimal CodArchivo = CodDatoDigital;

            try
            {
            if (EsNuevoFolio)
            {
                NuevoArchivo = oArchivoBD.NuevoFolio(CodEmpleado, CodDatoDigital);
                oArchivoBD.InsertarDatoDigital(CodEmpleado, Archivo, CodDatoDigital, NuevoArchivo, Descripcion);
            }
            else
            {

                CodArchivo = oArchivoBD.NuevoCodArchivo(CodEmpleado);
                oArchivoBD.InsertarDatoDigital(CodEmpleado, Archivo, CodArchivo, 1, Descripcion);
            }

            }
            finally
            {

                // Runs in finally, so the data object is disposed even when a call throws.
                if (oArchivoBD != null) ((IDisposable)oArchivoBD).Dispose();

            }
            return CodArchivo;
        }

        public void CrearArchivoEmpleado(decimal CodEmpleado, decimal CodDatoDigital, decimal Folio, string Ruta)
        {
            using (ArchivoBD oArchivoBD = new ArchivoBD(this.Motor))
            {
                oArchivoBD.CrearArchivoEmpleado(CodEmpleado, CodDatoDigital, Folio, Ruta);
            }
        }

        public string ObtenerNombreArchivo(decimal CodEmpleado, decimal CodDatoDigital, decimal Folio)
        {
            using (ArchivoBD oArchivoBD = new ArchivoBD(this.Motor))
            {
                return oArchivoBD.ObtenerNombreArchivo(CodEmpleado, CodDatoDigital, Folio);
            }
        }

        public void Eliminar(decimal CodEmpleado, decimal CodDatoDigital, decimal Folio)
        {
            using (ArchivoBD oArchivoBD = new ArchivoBD(this.Motor))
            {
                oArchivoBD.Eliminar(CodEmpleado, CodDatoDigital, Folio);
            }
        }
    }
}
