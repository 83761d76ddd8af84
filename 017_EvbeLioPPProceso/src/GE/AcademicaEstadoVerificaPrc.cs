/*
 * Reads the verification states of academic titles from AcademicaEstadoVerifica_TPP, optionally
 * filtered by code and by name, and returns them in a DataTable ordered by code.
 */
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.GE.Proceso
{
    /// <summary>
    /// Estados de la verificación de un título (solicitud, respuesta, presunto falso), la lista de 055 AcademicaUC.
    /// </summary>
    public class AcademicaEstadoVerificaPrc : BasePrc
    {
        public AcademicaEstadoVerificaPrc(Motor motor) : base(motor)
        {
        }

        /// <summary>
        /// Estados (CodAcademicaEstadoVerifica, AcademicaEstadoVerifica); un filtro null no acota.
        /// </summary>
        public DataTable CargarFiltro(object CodAcademicaEstadoVerifica, object AcademicaEstadoVerifica)
        {
            var tabla = new DataTable();
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                // "where 1=1" lets each optional filter append " and ..." without checking whether
                // it is the first condition.
                dcSel.CommandText = "Select CodAcademicaEstadoVerifica, AcademicaEstadoVerifica from AcademicaEstadoVerifica_TPP where 1=1";
                // Filter values are sent as command parameters rather than as text, and when both
                // filters are given a row must match both.
                if (CodAcademicaEstadoVerifica != null)
                    dcSel.CommandText += " and CodAcademicaEstadoVerifica=" + Motor.CrearParam(dcSel, "CodAcademicaEstadoVerifica", CodAcademicaEstadoVerifica);
                if (AcademicaEstadoVerifica != null)
                    dcSel.CommandText += " and AcademicaEstadoVerifica=" + Motor.CrearParam(dcSel, "AcademicaEstadoVerifica", AcademicaEstadoVerifica);
                dcSel.CommandText += " order by CodAcademicaEstadoVerifica";
                Motor.CargarDatos(tabla, dcSel);
            }
            // The table is created before the query, so the caller never gets null; when no row
            // matches it gets an empty table.
            return tabla;
        }
    }
}
