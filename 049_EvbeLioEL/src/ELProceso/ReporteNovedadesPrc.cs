using System;
using System.Data;
using System.Linq;
using EvbeLio.EL.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace ELProceso
{
    /// <summary>
    /// Reglas del reporte de novedades (ausencias y horas extra) que un jefe hace de sus subalternos
    /// (ReporteNovedadesFltUC, ReporteNovedadHoraExtra, ReporteNovedadAusenciaUC, PanelIzquierdoUC),
    /// sobre las consultas de ReporteNovedadesBD.
    /// </summary>
    public class ReporteNovedadesPrc : BasePrc
    {
        public ReporteNovedadesPrc(Motor Motor) : base(Motor) { }

        /// <summary>
        /// El empleado tiene acceso al reporte cuando su cargo está entre las salidas del alias numérico
        /// del proceso (configuración 5121).
        /// </summary>
        public bool AccesoEmpleado(string sCodEmpleado, string sNumProceso)
        {
            using (ReporteNovedadesBD bd = new ReporteNovedadesBD(Motor))
            {
                DataTable dtCargo = bd.ConsultaCargoEmpleado(sCodEmpleado);
                if (dtCargo.Rows.Count == 0)
                    return false;
                return bd.ConsultaAlias(sNumProceso, dtCargo.Rows[0]["CODCARGOEMPRESA"].ToString()).Rows.Count > 0;
            }
        }

        public DataTable ConsultaEmpleado(string sCodEmpleado)
        {
            using (ReporteNovedadesBD bd = new ReporteNovedadesBD(Motor))
                return bd.ConsultaEmpleado(sCodEmpleado);
        }

        public DataTable ConsultaLstDependeciasEmpleado(string sCodEmpleado)
        {
            using (ReporteNovedadesBD bd = new ReporteNovedadesBD(Motor))
                return bd.ConsultaLstDependeciasEmpleado(sCodEmpleado);
        }

        /// <summary>
        /// Un empleado es subalterno del jefe cuando una de sus dependencias vigentes está bajo una de las
        /// del jefe (el mismo prefijo de código con que se filtra la búsqueda de empleados).
        /// </summary>
        public bool EsSubEmpleado(string sCodEmpleado, string sCodJefe)
        {
            using (ReporteNovedadesBD bd = new ReporteNovedadesBD(Motor))
            {
                var dependenciasJefe = bd.ConsultaLstDependeciasEmpleado(sCodJefe).AsEnumerable().Select(r => r["CODDEPENDENCIA"].ToString()).ToList();
                var dependenciasEmpleado = bd.ConsultaLstDependeciasEmpleado(sCodEmpleado).AsEnumerable().Select(r => r["CODDEPENDENCIA"].ToString()).ToList();
                return dependenciasEmpleado.Any(e => dependenciasJefe.Any(j => e.StartsWith(j)));
            }
        }

        /// <summary>
        /// Fecha inicial del último periodo del proceso de liquidación habilitado ('H').
        /// </summary>
        public DateTime ConsultaFechaLiquidacion()
        {
            using (ReporteNovedadesBD bd = new ReporteNovedadesBD(Motor))
            {
                DataTable dt = bd.ConsultaFechaLiquidacion("H");
                if (dt.Rows.Count == 0)
                    throw new Exception("No hay un proceso de liquidación habilitado.");
                return Convert.ToDateTime(dt.Rows[0]["FECHAINI"]);
            }
        }

        /// <summary>
        /// Los horas del mes de la ocurrencia, con las que se reportan, no pueden pasar el límite del cargo.
        /// </summary>
        public void ValidarValorPermitido(int iValor, int iLimiteHoras, string sNumVinculacion, string sCodConcepto, string sFechaOcurrencia)
        {
            using (ReporteNovedadesBD bd = new ReporteNovedadesBD(Motor))
            {
                DataTable dt = bd.ConsultarValorConceptoFecha(sNumVinculacion, sCodConcepto, Convert.ToDateTime(sFechaOcurrencia).ToString("MM/yyyy"));
                decimal reportado = dt.Rows.Count > 0 && dt.Rows[0][0] != DBNull.Value ? Convert.ToDecimal(dt.Rows[0][0]) : 0;
                if (reportado + iValor > iLimiteHoras)
                    throw new Exception("El valor supera el número máximo de horas por periodo del cargo (" + iLimiteHoras + "); ya reportadas: " + reportado + ".");
            }
        }

        /// <summary>
        /// No se reportan horas extra en una fecha que cubre una novedad de vinculación (ausencia).
        /// </summary>
        public void ValidarAusenciaNumVinculacion(string sNumVinculacion, string sFechaOcurrencia)
        {
            using (ReporteNovedadesBD bd = new ReporteNovedadesBD(Motor))
            {
                DataTable dt = bd.ValidarAusenciaNumVinculacion(sNumVinculacion, sFechaOcurrencia);
                if (Convert.ToDecimal(dt.Rows[0][0]) > 0)
                    throw new Exception("El empleado tiene una ausencia en la fecha de ocurrencia.");
            }
        }

        /// <summary>
        /// Grupos de novedad de la lista del filtro: 1 ausencias, 2 horas extra.
        /// </summary>
        public DataTable ConsultaTiposNovedad()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Text");
            dt.Columns.Add("Value");
            dt.Rows.Add("Ausencias", "1");
            dt.Rows.Add("Horas extra", "2");
            return dt;
        }

        /// <summary>
        /// Subtipos de un grupo: las entradas del alias numérico del proceso (configuración 5121) con el
        /// grupo como salida; ConsultaTipoAusencias y ConsultaTipoHorasExtra les ponen el nombre.
        /// </summary>
        public DataTable ConsultaTiposNovedadLst(string sTipoNovedad)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Text");
            dt.Columns.Add("Value");
            using (ReporteNovedadesBD bd = new ReporteNovedadesBD(Motor))
            {
                foreach (DataRow r in bd.ConsultaAlias(Motor.LeerConfiguracion(5121, ""), sTipoNovedad).Rows)
                    dt.Rows.Add(r["CODENTRADA"].ToString(), r["CODENTRADA"].ToString());
            }
            return dt;
        }

        public void ConsultaTipoAusencias(ref DataTable dt)
        {
            using (ReporteNovedadesBD bd = new ReporteNovedadesBD(Motor))
            {
                foreach (DataRow r in dt.Rows)
                {
                    DataTable dtTipo = bd.ConsultaTipoAusencia(r["Value"].ToString());
                    if (dtTipo.Rows.Count > 0)
                        r["Text"] = dtTipo.Rows[0]["AUSENCIASUBTIPO"].ToString();
                }
            }
        }

        public void ConsultaTipoHorasExtra(ref DataTable dt)
        {
            using (ReporteNovedadesBD bd = new ReporteNovedadesBD(Motor))
            {
                foreach (DataRow r in dt.Rows)
                {
                    DataTable dtTipo = bd.ConsultaTipoHoraExtra(r["Value"].ToString());
                    if (dtTipo.Rows.Count > 0)
                        r["Text"] = dtTipo.Rows[0]["CONCEPTO"].ToString();
                }
            }
        }

        /// <summary>
        /// Horas extra reportadas para la vinculación (todas o las del concepto), con el código y el nombre
        /// del empleado de la fila dada.
        /// </summary>
        public DataTable ConsultaNovedadesHoraExtra(string sNumVinculacion, DataTable dtEmpleado, string sCodConcepto)
        {
            using (ReporteNovedadesBD bd = new ReporteNovedadesBD(Motor))
            {
                DataTable dt = bd.ConsultaNovedadesHoraExtra(sNumVinculacion, sCodConcepto);
                dt.Columns.Add("CODEMPLEADO");
                dt.Columns.Add("EMPLEADO");
                DataRow e = dtEmpleado.Rows[0];
                foreach (DataRow r in dt.Rows)
                {
                    r["CODEMPLEADO"] = e["CODEMPLEADO"];
                    r["EMPLEADO"] = (e["APELLIDO1"] + " " + e["APELLIDO2"] + " " + e["NOMBRE1"] + " " + e["NOMBRE2"]).Trim();
                }
                return dt;
            }
        }
    }
}
