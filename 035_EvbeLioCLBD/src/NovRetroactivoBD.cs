/*
 * Reads and writes novelties in NovRetroactivo_TCL through the shared Motor. Two queries count the
 * pending rows of a link and read the Estado of one row; two writes insert or update a row keyed
 * by NumVinculacion and SecuenciaNovRetroactivo. Every method builds its SQL text from the
 * placeholders that Motor.CrearParam returns. Both writes check permission through Motor.Seguridad
 * before building the command and record an audit entry through Motor.Auditoria after the
 * statement has run.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// BD de NovRetroactivo_TCL (novedades de retroactivo por vinculacion: periodo, fecha de liquidacion, valor fijo,
    /// porcentaje, numero de veces y estado P pendiente / H historico), para el cargue masivo de NovedadesRetroactivoPrc.
    /// </summary>
    public class NovRetroactivoBD : BaseBD
    {
        public NovRetroactivoBD(Motor MotorBD) : base(MotorBD)
        {
        }

        /// <summary>
        /// Cuantas novedades de retroactivo de la vinculacion estan en proceso (estado P); con secuencia, sin contar esa.
        /// </summary>
        public decimal ValidaTotalNovRetroactivoEnProceso(decimal NumVinculacion, object SecuenciaNovRetroactivo)
        {
            using (IDbCommand dc = Motor.CrearCommand(Motor.CrearConnection()))
            {
                dc.CommandText = "Select Count(*) From NovRetroactivo_TCL Where Estado = 'P' And NumVinculacion = " + Motor.CrearParam(dc, "NumVinculacion", NumVinculacion);
                // The filter is added only for a real value; null and DBNull.Value leave every
                // pending row counted. With pending rows of secuencia 1 and 2 and
                // SecuenciaNovRetroactivo = 2, only row 1 remains, so the result is 1.
                if (SecuenciaNovRetroactivo != null && SecuenciaNovRetroactivo != DBNull.Value)
                    dc.CommandText += " And SecuenciaNovRetroactivo <> " + Motor.CrearParam(dc, "SecuenciaNovRetroactivo", SecuenciaNovRetroactivo);
                // Count(*) yields one row even when nothing matches, so a link with no pending
                // rows gives 0.
                return Convert.ToDecimal(Motor.LeerEscalar(dc, 0));
            }
        }

        /// <summary>
        /// El estado de la novedad de retroactivo; vacio si no existe.
        /// </summary>
        public string ValidaExistenciaNovRetroactivo(decimal NumVinculacion, decimal SecuenciaNovRetroactivo)
        {
            using (IDbCommand dc = Motor.CrearCommand(Motor.CrearConnection()))
            {
                dc.CommandText = "Select Estado From NovRetroactivo_TCL Where NumVinculacion = " + Motor.CrearParam(dc, "NumVinculacion", NumVinculacion)
                    + " And SecuenciaNovRetroactivo = " + Motor.CrearParam(dc, "SecuenciaNovRetroactivo", SecuenciaNovRetroactivo);
                // ToString turns whatever Estado value the scalar returns into text, which the
                // caller compares with the P and H states.
                return Motor.LeerEscalar(dc, "").ToString();
            }
        }

        /// <summary>
        /// Inserts one novelty row with the key and all values as given. The object-typed arguments
        /// reach CrearParam unchanged, so the caller decides whether each column gets a value or
        /// DBNull.Value.
        /// </summary>
        public void InsertarNovRetroactivoCargeMasivo(decimal NumVinculacion, decimal SecuenciaNovRetroactivo, object FechaIni, object FechaFin, object FechaLiquidacion,
            object ValorFijo, object Porcentaje, object NVeces, string Estado)
        {
            Motor.Seguridad.Permiso("NovRetroactivo", "I");
            using (IDbCommand dc = Motor.CrearCommand(Motor.CrearConnection()))
            {
                dc.CommandText = "Insert Into NovRetroactivo_TCL (NumVinculacion, SecuenciaNovRetroactivo, FechaIni, FechaFin, FechaLiquidacion, ValorFijo, Porcentaje, NVeces, Estado) Values ("
                    + Motor.CrearParam(dc, "NumVinculacion", NumVinculacion) + ", " + Motor.CrearParam(dc, "SecuenciaNovRetroactivo", SecuenciaNovRetroactivo) + ", "
                    + Motor.CrearParam(dc, "FechaIni", FechaIni) + ", " + Motor.CrearParam(dc, "FechaFin", FechaFin) + ", " + Motor.CrearParam(dc, "FechaLiquidacion", FechaLiquidacion) + ", "
                    + Motor.CrearParam(dc, "ValorFijo", ValorFijo) + ", " + Motor.CrearParam(dc, "Porcentaje", Porcentaje) + ", " + Motor.CrearParam(dc, "NVeces", NVeces) + ", "
                    + Motor.CrearParam(dc, "Estado", Estado) + ")";
                Motor.EjecutarNoQuery(dc);
                // Reached only after EjecutarNoQuery returns without throwing, so the audit trail
                // lists only inserts that ran; it records the key and action I, not the values.
                Motor.Auditoria.Pista("CL", "NovRetroactivo_TCL", "I", " NumVinculacion=" + NumVinculacion.ToString() + " SecuenciaNovRetroactivo=" + SecuenciaNovRetroactivo.ToString());
            }
        }

        /// <summary>
        /// Overwrites every non-key column of the row that matches NumVinculacion and
        /// SecuenciaNovRetroactivo, taking whatever values or nulls the caller passes. The
        /// EjecutarNoQuery result is not read, so this method does not itself report a key that
        /// matches no row.
        /// </summary>
        public void ActializarNovRetroactivoCargeMasivo(decimal NumVinculacion, decimal SecuenciaNovRetroactivo, object FechaIni, object FechaFin, object FechaLiquidacion,
            object ValorFijo, object Porcentaje, object NVeces, string Estado)
        {
            Motor.Seguridad.Permiso("NovRetroactivo", "U");
            using (IDbCommand dc = Motor.CrearCommand(Motor.CrearConnection()))
            {
                dc.CommandText = "Update NovRetroactivo_TCL Set FechaIni = " + Motor.CrearParam(dc, "FechaIni", FechaIni) + ", FechaFin = " + Motor.CrearParam(dc, "FechaFin", FechaFin)
                    + ", FechaLiquidacion = " + Motor.CrearParam(dc, "FechaLiquidacion", FechaLiquidacion) + ", ValorFijo = " + Motor.CrearParam(dc, "ValorFijo", ValorFijo)
                    + ", Porcentaje = " + Motor.CrearParam(dc, "Porcentaje", Porcentaje) + ", NVeces = " + Motor.CrearParam(dc, "NVeces", NVeces) + ", Estado = " + Motor.CrearParam(dc, "Estado", Estado)
                    + " Where NumVinculacion = " + Motor.CrearParam(dc, "NumVinculacion", NumVinculacion) + " And SecuenciaNovRetroactivo = " + Motor.CrearParam(dc, "SecuenciaNovRetroactivo", SecuenciaNovRetroactivo);
                Motor.EjecutarNoQuery(dc);
                // As with the insert, the audit entry follows the statement and names only the
                // key, here with action U.
                Motor.Auditoria.Pista("CL", "NovRetroactivo_TCL", "U", " NumVinculacion=" + NumVinculacion.ToString() + " SecuenciaNovRetroactivo=" + SecuenciaNovRetroactivo.ToString());
            }
        }
    }
}
