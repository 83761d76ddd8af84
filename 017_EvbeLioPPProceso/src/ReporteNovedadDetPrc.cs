/*
 * Manages the detail rows of a novelty report, with reads and writes going through
 * ReporteNovedadDetBD; each call opens and disposes its own instance on the shared Motor. Insertar
 * receives a filter model whose dates are strings, runs ValidarInsertar, and then maps the model
 * to ReporteNovedadDet_MPP, parsing the dates. ValidarInsertar requires at least one novelty code
 * and a retirement date when a retirement cause is set. For dated novelties it also requires
 * valid, ordered dates, an optional check against the current report schedule, a dependency for
 * some additional codes and no overlap with existing rows. The remaining methods pass counts, view
 * queries and bulk operations straight to the BD layer.
 */
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using EVROLIN.NTF.MD;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.PP.Proceso
{
    public class ReporteNovedadDetPrc : BasePrc
    {
        /// <summary>
        /// Motor is held by BasePrc and reused by every BD and process object created in this
        /// class.
        /// </summary>
        public ReporteNovedadDetPrc(Motor MotorBD) : base(MotorBD)
        { }

        /// <summary>
        /// Obtiene la lista de reporte de novedad
        /// </summary>
        /// <example>
        ///  PP.Modelo.ReporteNovedadDetFiltro objModelo = new PPModelo.ReporteNovedadDetFiltro()
        ///  {
        ///  };
        ///  List lstResultado = new PPProceso.ReporteNovedadDetPrc().Filtrar(objModelo);
        /// </example>
        public List<ReporteNovedadDet_MPP> Filtrar(ReporteNovedadDetFiltro Modelo)
        {
            List<ReporteNovedadDet_MPP> lstResultado = null;
            using (ReporteNovedadDetBD objBD = new ReporteNovedadDetBD(Motor))
            {
                lstResultado = objBD.Filtro(Modelo);
            }
            return lstResultado;
        }

        /// <summary>
        /// Obtiene la reporte de novedad 
        /// </summary>
        /// <example>
        ///  PP.Modelo.ReporteNovedadDetFiltro objModelo = new PPModelo.ReporteNovedadDetFiltro()
        ///  {
        ///  };
        ///  PPModelo.ReporteNovedadDetFiltro objResultado = new PPProceso.ReporteNovedadDetPrc().Seleccionar(objModelo);
        /// </example>
        public ReporteNovedadDetFiltro Seleccionar(ReporteNovedadDetFiltro Modelo)
        {
            ReporteNovedadDetFiltro objResultado = null;
            using (ReporteNovedadDetBD objBD = new ReporteNovedadDetBD(Motor))
            {
                objResultado = objBD.Seleccionar(Modelo);
            }
            return objResultado;
        }

        /// <summary>
        /// Inserta la reporte de novedad
        /// </summary>
        public void Insertar(ReporteNovedadDetFiltro Modelo)
        {
            ValidarInsertar(Modelo);
            using (ReporteNovedadDetBD objBD = new ReporteNovedadDetBD(Motor))
            {
                // The report key, link number and link detail must be set, since .Value on an
                // empty nullable throws. Blank date strings are stored as null and the rest are
                // parsed with DateTime.Parse; a missing Dias becomes 0.
                objBD.Insertar(new ReporteNovedadDet_MPP
                {
                    CODREPORTENOVEDAD = Modelo.CodReporteNovedad.Value,
                    NUMVINCULACION = Modelo.NumVinculacion.Value,
                    VINCULACIONDET = Modelo.VinculacionDet.Value,
                    CODTIPONOVEDADRENO = Modelo.CodTipoNovedadReNo,
                    CODSITUACIONLABORAL = Modelo.CodSituacionLaboral,
                    CODAUSENCIASUBTIPO = Modelo.CodAusenciaSubTipo,
                    CODCAUSARETIRO = Modelo.CodCausaRetiro,
                    CODNOVADICIONAL = Modelo.CodNovAdicional,
                    FECHAINI = string.IsNullOrWhiteSpace(Modelo.FechaIni) ? null: (DateTime?)DateTime.Parse(Modelo.FechaIni),
                    FECHAFIN = string.IsNullOrWhiteSpace(Modelo.FechaFin) ? null : (DateTime?)DateTime.Parse(Modelo.FechaFin),
                    FECHARETIRO = string.IsNullOrWhiteSpace(Modelo.FechaRetiro) ? null : (DateTime?)DateTime.Parse(Modelo.FechaRetiro),
                    DIAS = Modelo.Dias == null ? (decimal)0 : (decimal)Modelo.Dias,
                    CODDEPENDENCIACAMBIO = Modelo.CodDependenciaCambio
                });
            }
        }

        /// <summary>
        /// Actualiza la reporte de novedad
        /// </summary>
        public ReporteNovedadDet_MPP Actualizar(ReporteNovedadDet_MPP Modelo)
        {
            // No validation runs on update; the same model instance is returned after writing.
            using (ReporteNovedadDetBD objBD = new ReporteNovedadDetBD(Motor))
            {
                objBD.Actualizar(Modelo);
            }
            return Modelo;
        }

        /// <summary>
        /// Eliminar la reporte de novedad
        /// </summary>
        public bool Eliminar(ReporteNovedadDetFiltro Modelo)
        {
            using (ReporteNovedadDetBD objBD = new ReporteNovedadDetBD(Motor))
            {
                // Reloads the row first; if it is gone, nothing is deleted and false is returned.
                // Otherwise the delete key is the report code plus the detail number of the loaded
                // row.
                Modelo = objBD.Seleccionar(Modelo);
                if (Modelo == null) return false;

                // Eliminar
                objBD.Eliminar(new ReporteNovedadDet_MPP()
                {
                    CODREPORTENOVEDAD = Modelo.CodReporteNovedad.Value,
                    REPORTENOVEDADDET = Modelo.ReporteNovedadDet.Value
                });
                return true;
            }
        }

        public void ValidarInsertar(ReporteNovedadDetFiltro Modelo)
        {
            // Additional novelty codes 3, 4 and 5 require start and end dates and also a
            // dependency.
            List<decimal> lstnovedades = new List<decimal>
            {
                3,
                4,
                5,
            };

            List<decimal> lstretiro = new List<decimal>
            {
                1,
                2
            };

            // At least one of these four novelty codes must be present; CodTipoNovedadReNo does
            // not count toward this rule.
            if (Modelo.CodSituacionLaboral == null && Modelo.CodAusenciaSubTipo == null && Modelo.CodCausaRetiro == null && Modelo.CodNovAdicional == null)
            {
                throw new ApplicationException("La novedad es obligatoria.");
            }

            if (Modelo.CodCausaRetiro != null)
            {
                // Only the presence of the retirement date is checked here; the date itself is
                // parsed when Insertar maps the model.
                if (String.IsNullOrWhiteSpace(Modelo.FechaRetiro))
                    throw new ApplicationException("La fecha de retiro es obligatoria.");
            }

            // A null additional code becomes 0 through GetValueOrDefault, so it never matches the
            // list. For example, a row whose only code is CodNovAdicional 4 enters this block. A
            // row whose only code is 1 skips it, and so gets no date-order, schedule or overlap
            // check.
            if (Modelo.CodAusenciaSubTipo != null || Modelo.CodSituacionLaboral  != null || lstnovedades.Contains(Modelo.CodNovAdicional.GetValueOrDefault()))
            {
                if (String.IsNullOrWhiteSpace(Modelo.FechaIni))
                    throw new ApplicationException("La fecha de inicio es obligatoria.");

                if (String.IsNullOrWhiteSpace(Modelo.FechaFin))
                    throw new ApplicationException("La fecha de fin es obligatoria.");

                // Each date is parsed inside its own try block so the message names the field that
                // failed; both dates are parsed again below once known to be valid.
                try 
                {
                    Convert.ToDateTime(Modelo.FechaIni);
                }
                catch
                {
                    throw new ApplicationException("Fecha de inicio ingresada no válida");
                }

                try
                {
                    Convert.ToDateTime(Modelo.FechaFin);
                }
                catch
                {
                    throw new ApplicationException("Fecha de fin ingresada no válida.");
                }
                DateTime fechaIni = Convert.ToDateTime(Modelo.FechaIni);
                DateTime fechaFin = Convert.ToDateTime(Modelo.FechaFin);

                // Equal start and end dates are allowed, giving a one-day novelty.
                if (fechaFin < fechaIni)
                    throw new ApplicationException("La Fecha de fin no puede ser menor que la fecha de inicio.");

                //validando cronograma
                string stConfiguracion = Motor.LeerConfiguracion(1045, "N");

                // Configuration entry 1045 is read with default "N"; only "S" turns on the
                // schedule check.
                if (stConfiguracion.Equals("S"))
                {
                    using (ReporteNovedadPrc objReporte = new ReporteNovedadPrc(Motor))
                    {
                        DataTable dt = new DataTable();
                        dt = objReporte.ObtenerCronogramaReporteNovedad();

                        // Uses the end date of the first returned row. For example, a schedule
                        // ending on day 20 rejects any entry made on day 21 and any start date
                        // after day 20.
                        DateTime fechaFinCronograma = Convert.ToDateTime(dt.Rows[0]["FECHAFIN"]);

                        if (DateTime.Today > fechaFinCronograma)
                        {
                            throw new ApplicationException("No existe un cronograma vigente para esta fecha. Fecha de inicio inválida.");
                        }

                        if (fechaIni > fechaFinCronograma)
                        {
                            throw new ApplicationException("Fecha de inicio inválida para el cronograma actual.");
                        }
                    }

                }

                //validaciones adicionales de novedades
                if (lstnovedades.Contains(Modelo.CodNovAdicional.GetValueOrDefault()))
                {
                    // This dependency rule applies only to additional codes 3 to 5.
                    if (String.IsNullOrWhiteSpace(Modelo.CodDependenciaCambio))
                        throw new ApplicationException("El campo dependencia es obligatorio.");
                }

                //validando cruce de fechas
                if (ValidarCruceFechas(Modelo))
                    throw new ApplicationException("Ya existe una novedad que cruza con las fechas. Valide el registro.");
            }
        }

        /// <summary>
        /// Takes a report-level filter rather than a detail filter, and returns the view rows
        /// produced by the BD layer.
        /// </summary>
        public List<ReporteNovedadDet_VPP> FiltroVista(ReporteNovedadFiltro Modelo)
        {
            List<ReporteNovedadDet_VPP> lstResultado = null;
            using (ReporteNovedadDetBD objBD = new ReporteNovedadDetBD(Motor))
            {
                lstResultado = objBD.FiltroVista(Modelo);
            }
            return lstResultado;
        }

        /// <summary>
        /// The count is computed by the BD layer; zero is only the initial value before that call
        /// overwrites it.
        /// </summary>
        public decimal CountEmpleadosTotal(ReporteNovedadDetFiltro Modelo)
        {
            decimal decResultado = decimal.Zero;
            using (ReporteNovedadDetBD objBD = new ReporteNovedadDetBD(Motor))
            {
                decResultado = objBD.CountEmpleadosTotal(Modelo);
            }
            return decResultado;
        }

        /// <summary>
        /// Works the same way as CountEmpleadosTotal, but asks the BD layer for the registered
        /// count.
        /// </summary>
        public decimal CountEmpleadosRegistrados(ReporteNovedadDetFiltro Modelo)
        {
            decimal decResultado = decimal.Zero;
            using (ReporteNovedadDetBD objBD = new ReporteNovedadDetBD(Motor))
            {
                decResultado = objBD.CountEmpleadosRegistrados(Modelo);
            }
            return decResultado;
        }

        /// <summary>
        /// Delegates entirely to the BD layer; no validation runs on this path.
        /// </summary>
        public void InsertarLaboroNormalmente(ReporteNovedadDetFiltro Modelo)
        {
            using (ReporteNovedadDetBD objBD = new ReporteNovedadDetBD(Motor))
            {
                objBD.InsertarLaboroNormalmente(Modelo);
            }
        }

        /// <summary>
        /// True means an existing row overlaps the given dates; ValidarInsertar turns that result
        /// into an error.
        /// </summary>
        public bool ValidarCruceFechas(ReporteNovedadDetFiltro Modelo)
        {
            using (ReporteNovedadDetBD objBD = new ReporteNovedadDetBD(Motor))
            {
                return objBD.ValidarCruceFechas(Modelo);
            }
        }

        /// <summary>
        /// Delegates entirely to the BD layer with the given filter.
        /// </summary>
        public void VaciarReporte(ReporteNovedadDetFiltro Modelo)
        {
            using (ReporteNovedadDetBD objBD = new ReporteNovedadDetBD(Motor))
            {
                objBD.VaciarReporte(Modelo);
            }
        }

        //validando dependencia de reporte de novedad
        public string ValidaDependenciaReNo(string CodDependencia)
        {
            // A null code becomes an empty string, and each single quote is doubled, because the
            // code is placed inside a quoted literal in the condition text below.
            string strCodDependencia = (CodDependencia ?? "").Replace("'", "''");
            // Reads one scalar through Motor.LeerEscalar with the names DEPENDENCIA and
            // DEPENDENCIA_TEO and the CODDEPENDENCIA condition, and returns it converted with
            // ToString.
            string MensajeRetorno = Motor.LeerEscalar("DEPENDENCIA", "DEPENDENCIA_TEO", "CODDEPENDENCIA = '" + strCodDependencia + "'", "").ToString();
            return MensajeRetorno;
        }


    }
}
