/*
 * Wraps DatoDigitalEmpleadoBD calls for an employee's digital files: storing a file under a folio,
 * getting the next folio, downloading, checking, naming and deleting. Each method builds its own
 * DatoDigitalEmpleadoBD on the shared Motor for one call and disposes it afterwards. CargarFiltro
 * instead returns the command that its BD object builds.
 */
using EvbeLio.PP.BD;
using EVROLIN.HG.Proceso;
using System;
using System.Data;

namespace EvbeLio.PP.Proceso
{
    public class DatoDigitalPrc : BasePrc
    {
        public DatoDigitalPrc(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
        {
        }
        /// <summary>
        /// Stores the file and returns CodDatoDigital as it came in. With EsNuevoFolio the folio is
        /// taken from NuevoFolio for this employee and data code. Otherwise the file is always
        /// stored under folio 1.
        /// </summary>
        public decimal InsertarDatoDigital(decimal CodEmpleado, Object Archivo, decimal CodDatoDigital, Boolean EsNuevoFolio, int iKbyte, string Formato)
        {
            decimal vReturn = CodDatoDigital;
            DatoDigitalEmpleadoBD bd = new DatoDigitalEmpleadoBD(this.Motor);
            try
            {
                if (EsNuevoFolio)
                {
                    Decimal iFolio = bd.NuevoFolio(CodEmpleado, CodDatoDigital);
                    bd.InsertarDatoDigital(CodEmpleado, Archivo, CodDatoDigital, iFolio, iKbyte, Formato);
                }
                else
                {
                    bd.InsertarDatoDigital(CodEmpleado, Archivo, CodDatoDigital, 1, iKbyte, Formato);
                }
            }
            finally
            {
                // Runs in finally, so the BD object is released even when NuevoFolio or the insert
                // throws; the exception still propagates.
                bd.Dispose();
            }
            return vReturn;

        }

        public int ObtenerCodFolio(decimal CodEmpleado, decimal CodDatoDigital)
        {
            int vReturn;
            using (DatoDigitalEmpleadoBD bd = new DatoDigitalEmpleadoBD(Motor))
            {
                // NuevoFolio yields a decimal, which Convert.ToInt32 rounds to the nearest
                // integer; a value outside int range throws OverflowException.
                vReturn = Convert.ToInt32(bd.NuevoFolio(CodEmpleado, CodDatoDigital));
            }
            return vReturn;
        }

        public void DescargarArchivoEmpleado(decimal CodEmpleado, decimal CodDatoDigital, Decimal Folio, string Ruta)
        {
            using (EvbeLio.PP.BD.DatoDigitalEmpleadoBD bd = new DatoDigitalEmpleadoBD(this.Motor))
            {
                bd.DescargarArchivoEmpleado(CodEmpleado, CodDatoDigital, Folio, Ruta);
            }
        }

        public int VerificaDatoDigital(decimal CodEmpleado, decimal CodDatoDigital)
        {
            int vReturn;
            using (DatoDigitalEmpleadoBD bd = new DatoDigitalEmpleadoBD(this.Motor))
            {
                // Same conversion as ObtenerCodFolio, so the check result is rounded to an int and
                // must fit in int range.
                vReturn = Convert.ToInt32(bd.VerificaDatoDigital(CodEmpleado, CodDatoDigital));
            }
            return vReturn;
        }

        public string ObtenerNombreArchivo(decimal CodEmpleado, decimal CodDatoDigital, Decimal Folio)
        {
            string vReturn;
            using (DatoDigitalEmpleadoBD bd = new DatoDigitalEmpleadoBD(this.Motor))
            {
                vReturn = bd.ObtenerNombreArchivo(CodEmpleado, CodDatoDigital, Folio);
            }
            return vReturn;
        }

        public void Eliminar(decimal CodEmpleado, decimal CodDatoDigital, Decimal Folio)
        {
            using (DatoDigitalEmpleadoBD bd = new DatoDigitalEmpleadoBD(this.Motor))
            {
                bd.Eliminar(CodEmpleado, CodDatoDigital, Folio);
            }
        }

        public IDbCommand CargarFiltro(string CodEmpleado)
        {
            Decimal EmpleadoDecimal = default(Decimal);
            DatoDigitalEmpleadoBD bd = new DatoDigitalEmpleadoBD(Motor);
            // An empty or whitespace-only code leaves the filter value at 0, the decimal default.
            // Any other text must parse as a decimal, or Convert.ToDecimal throws.
            if (CodEmpleado.Trim() != "")
                EmpleadoDecimal = Convert.ToDecimal(CodEmpleado);
            return bd.CargarFiltro(EmpleadoDecimal);
        }
    }
}
