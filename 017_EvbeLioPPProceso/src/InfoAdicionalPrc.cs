/*
 * Wraps InfoAdicionalBD for an employee's additional information, keyed by employee code and type
 * code. Seleccionar loads the matching rows into the BD object's DataSource. ActualizarEInsertar,
 * ObtenerInfoAdicional and ActividadEconomica then read whatever the last Seleccionar left there,
 * cast as an InfoAdicional_TPPDataTable. Eliminar works through its own short-lived BD instance
 * rather than the shared one.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
namespace EvbeLio.PP.Proceso
{
    public class InfoAdicionalPrc : BasePrc
    {
        /// <summary>
        /// This BD object is shared by every method except Eliminar and is disposed in Dispose.
        /// </summary>
        private InfoAdicionalBD bdInfoAdicional;

        public InfoAdicionalPrc(Motor MotorBD)
            : base(MotorBD)
        {
            bdInfoAdicional = new InfoAdicionalBD(MotorBD);

        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdInfoAdicional.Dispose();
            }

            bdInfoAdicional = null;
            base.Dispose(disposing);
        }
        public void Insertar(decimal CodEmpleado, string CodInfoAdicionalTipo, string Valor, object FechaIni, object FechaFin)
        {
            bdInfoAdicional.Insertar(CodEmpleado, CodInfoAdicionalTipo, Valor, FechaIni, FechaFin);
        }/// <summary>
        /// Metodo de Actualizar
        /// </summary>
        /// <param name="CodEmpleado"></param>
        /// <param name="CodInfoAdicionalTipo"></param>
        /// <param name="Valor"></param>
        /// <param name="FechaIni"></param>
        /// <param name="FechaFin"></param>
        public void Actualizar(decimal CodEmpleado, string CodInfoAdicionalTipo, string Valor, object FechaIni, object FechaFin)
        {
            bdInfoAdicional.Actualizar(CodEmpleado, CodInfoAdicionalTipo, Valor, FechaIni, FechaFin);
        }
        /// <summary>
        /// Metodo de Seleccionar
        /// </summary>
        /// <param name="CodEmpleado"></param>
        /// <param name="CodInfoAdicionalTipo"></param>
        public void Seleccionar(decimal CodEmpleado, string CodInfoAdicionalTipo)
        {
            bdInfoAdicional.Seleccionar(CodEmpleado, CodInfoAdicionalTipo);
        }
        /// <summary>
        /// Metodo que actualiza o inserta
        /// </summary>
        /// <param name="CodEmpleado"></param>
        /// <param name="CodInfoAdicionalTipo"></param>
        /// <param name="Valor"></param>
        public void ActualizarEInsertar(decimal CodEmpleado, string CodInfoAdicionalTipo, string Valor)
        {
            if (string.IsNullOrWhiteSpace(Valor)) // Si no se indica un valor no se cambia nada
                return;

            // The method works as an upsert. When a row exists for the employee and type, it is
            // updated, otherwise a new one is inserted. Either way the start and end dates are
            // written as DBNull.
            Seleccionar(CodEmpleado, CodInfoAdicionalTipo);
            InfoAdicionalDs.InfoAdicional_TPPDataTable ValorExiste =
                (EvbeLio.PP.BD.InfoAdicionalDs.InfoAdicional_TPPDataTable)bdInfoAdicional.DataSource;
            if (ValorExiste.Rows.Count > 0)
            {
                Actualizar(CodEmpleado, CodInfoAdicionalTipo, Valor, System.DBNull.Value, System.DBNull.Value);
            }
            else
            {
                Insertar(CodEmpleado, CodInfoAdicionalTipo, Valor, System.DBNull.Value, System.DBNull.Value);
                
            }
        }

        /// <summary>
        /// Obtiene La informacion Adicional actual de la persona segun el Tipo
        /// </summary>
        /// <param name="CodEmpleado"></param>
        /// <param name="InfoAdiconal"></param>
        /// <returns></returns>
        public InfoAdicionalDs.InfoAdicional_TPPDataTable ObtenerInfoAdicional(decimal CodEmpleado, string InfoAdiconal)
        {
            // The returned table can be empty when the employee has no entry of that type.
            Seleccionar(CodEmpleado, InfoAdiconal);
            InfoAdicionalDs.InfoAdicional_TPPDataTable VLaInfoAdicional =
                (EvbeLio.PP.BD.InfoAdicionalDs.InfoAdicional_TPPDataTable)bdInfoAdicional.DataSource;

            return VLaInfoAdicional;
        }

        /// <summary>
        /// Obtiene La informacion Adicional de actividad economica de la persona
        /// </summary>
        /// <param name="CodEmpleado"></param>
        /// <returns></returns>
        public InfoAdicionalDs.InfoAdicional_TPPDataTable ActividadEconomica(decimal CodEmpleado)
        {
            // Uses the fixed type code "ACTEC".
            Seleccionar(CodEmpleado, "ACTEC");
            InfoAdicionalDs.InfoAdicional_TPPDataTable VLaInfoAdicional =
                (EvbeLio.PP.BD.InfoAdicionalDs.InfoAdicional_TPPDataTable)bdInfoAdicional.DataSource;

            return VLaInfoAdicional;
        }

        public bool ValidaInfoAdicionalExiste(decimal codEmpleado, string codInfoAdicionalTipo)
        {
            bool existe = false;

            existe = bdInfoAdicional.ValidaInfoAdicionalExiste(codEmpleado, codInfoAdicionalTipo);

            return existe;
        }

        public void Eliminar(decimal CodEmpleado, string CodInfoAdicionalTipo)
        {
            // A separate instance, disposed when the using block ends, so the shared object's
            // DataSource is left as it was.
            using (InfoAdicionalBD bdInfoAdicional1 = new InfoAdicionalBD(Motor))
            {
                bdInfoAdicional1.Borrar(CodEmpleado, CodInfoAdicionalTipo);

            }
        }
    }
}
