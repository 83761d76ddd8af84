/*
 * Reads and writes consolidated labor-history rows through HistoriaLabConsolidadaBD_TO, and trims
 * a list of such periods so that later ones give way to earlier ones. Insertar and Actualizar map
 * a HistoriaLaboral_MPE onto the stored row type in almost the same way. Both replace most null
 * numbers with 0 and a null start date with a fixed default in the year 1900. They differ in the
 * state code they write and in how they treat a null absence count. CargarHistoriaLabNormalizada
 * works only in memory and never touches storage. AplicaHistoriaLabConsolidada reports whether a
 * configuration switch is on.
 */
using FendaNo.BD;
using FendaNo.BD.PE.TO;
using FendaNo.Modelo.Particular.PE;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PP.TO;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.Proceso.PE.TO
{
    public class HistoriaLabConsolidadaPrc : BasePrc
    {
        private readonly HistoriaLabConsolidadaBD_TO _historiaLabConsolidadaBD;

        public HistoriaLabConsolidadaPrc(Motor motor) : base(motor)
        {
            _historiaLabConsolidadaBD = new HistoriaLabConsolidadaBD_TO(motor);
        }

        /// <summary>
        /// Aplica la historia laboral consolidada si la configuración de HISLABCONAPL es S
        /// </summary>
        /// <param name="motor"></param>
        public bool AplicaHistoriaLabConsolidada(Motor motor)
        {
            // The helper is built on the instance's Motor, while the setting is read with the
            // motor argument. The key defaults to "N", so only an explicit "S" returns true.
            var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            return prestacionEconomicaPrc.ConfiguracionPrestacion(motor, "HISLABCONAPL", "N") == "S";
        }

        /// <summary>
        /// Selecciona las historias laborales del empleado, si el parametro fechaDesde es diferente de vacio retorna las HL con FECHAFIN >= FECCHADESDE
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <param name="fechaDesde"></param>
        public List<HistoriaLabConsolidada_MPP> SeleccionarListaXEmpleado(decimal codEmpleado, DateTime? fechaDesde = null)
        {
            // Pass-through to the data layer; fechaDesde is forwarded unchanged and is null when
            // omitted.
            return _historiaLabConsolidadaBD.SeleccionarListaXEmpleado(codEmpleado, fechaDesde);
        }

        /// <summary>
        /// Actualiza la historia laboral consolidada
        /// </summary>
        /// <param name="modelo"></param>
        /// <param name="codHistoriaLabConsolidada"></param>
        public void Actualizar(HistoriaLaboral_MPE modelo, decimal codHistoriaLabConsolidada)
        {
            // The state code is fixed at 6 here, whereas Insertar takes it from the caller.
            // DIASAUSENCIAS is replaced by 0 when null.
            var entidad = new HistoriaLabConsolidada_MPP
            {
                CODENTIDAD = modelo.CODENTIDAD,
                CODEMPLEADO = modelo.CODEMPLEADO.GetValueOrDefault(),
                NUMVINCULACION = modelo.NUMVINCULACION.GetValueOrDefault(),
                VINCULACIONDET = modelo.VINCULACIONDET.GetValueOrDefault(),
                ESNOVEDADVINCULACION = modelo.ESNOVEDADVINCULACION,
                CODESTADOHISTORIALAB = 6,
                CODNOVEDAD = modelo.CODNOVEDAD.GetValueOrDefault(),
                NOVEDAD = modelo.NOVEDAD,
                FECHAINI = modelo.FECHAINI ?? new DateTime(1900, 1, 1),
                FECHAFIN = modelo.FECHAFIN,
                BASICO = modelo.BASICO.GetValueOrDefault(),
                BASICOENCARGO = modelo.BASICOENCARGO,
                CODACTOADMINISTRATIVO = modelo.CODACTOADMINISTRATIVO,
                ACTOADMINISTRATIVO = modelo.ACTOADMINISTRATIVO,
                NUMEROACTOADMINISTRATIVO = modelo.NUMEROACTOADMINISTRATIVO,
                FECHAACTOADMINISTRATIVO = modelo.FECHAACTOADMINISTRATIVO,
                POSESIONCODACTOADMINISTRATIVO = modelo.POSESIONCODACTOADMINISTRATIVO,
                POSESIONNUMERO = modelo.POSESIONNUMERO,
                POSESIONFECHA = modelo.POSESIONFECHA,
                DIASAUSENCIAS = modelo.DIASAUSENCIAS.GetValueOrDefault()
            };
            
            _historiaLabConsolidadaBD.Actualizar(entidad, codHistoriaLabConsolidada);
        }

        /// <summary>
        /// Inserta la informacion de la historia laboral en la tabla historialabconsolidada
        /// </summary>
        /// <param name="modelo"></param>
        /// <param name="estadoHistoria"></param>
        public void Insertar(HistoriaLaboral_MPE modelo, EnumEstadoHistoriaLab_TO estadoHistoria)
        {
            // Unlike Actualizar, DIASAUSENCIAS is passed on as is, so a null count stays null.
            var entidad = new HistoriaLabConsolidada_MPP
            {
                CODENTIDAD = modelo.CODENTIDAD,
                CODEMPLEADO = modelo.CODEMPLEADO.GetValueOrDefault(),
                NUMVINCULACION = modelo.NUMVINCULACION.GetValueOrDefault(),
                VINCULACIONDET = modelo.VINCULACIONDET.GetValueOrDefault(),
                ESNOVEDADVINCULACION = modelo.ESNOVEDADVINCULACION,
                CODESTADOHISTORIALAB = (decimal)estadoHistoria,
                CODNOVEDAD = modelo.CODNOVEDAD.GetValueOrDefault(),
                NOVEDAD = modelo.NOVEDAD,
                FECHAINI = modelo.FECHAINI ?? new DateTime(1900, 1, 1),
                FECHAFIN = modelo.FECHAFIN,
                BASICO = modelo.BASICO.GetValueOrDefault(),
                BASICOENCARGO = modelo.BASICOENCARGO,
                CODACTOADMINISTRATIVO = modelo.CODACTOADMINISTRATIVO,
                ACTOADMINISTRATIVO = modelo.ACTOADMINISTRATIVO,
                NUMEROACTOADMINISTRATIVO = modelo.NUMEROACTOADMINISTRATIVO,
                FECHAACTOADMINISTRATIVO = modelo.FECHAACTOADMINISTRATIVO,
                POSESIONCODACTOADMINISTRATIVO = modelo.POSESIONCODACTOADMINISTRATIVO,
                POSESIONNUMERO = modelo.POSESIONNUMERO,
                POSESIONFECHA = modelo.POSESIONFECHA,
                DIASAUSENCIAS = modelo.DIASAUSENCIAS
            };

            _historiaLabConsolidadaBD.Insertar(entidad);
        }

        /// <summary>
        /// Valida y normaliza las historias laborales, elimina los traslapes en los rangos de fechas
        /// </summary>
        /// <param name="lista"></param>
        public List<HistoriaLabConsolidada_MPP> CargarHistoriaLabNormalizada(List<HistoriaLabConsolidada_MPP> lista, DateTime? fechaFinPrestacion = null)
        {
            var listaNueva = new List<HistoriaLabConsolidada_MPP>();
            // Sorting by start lets earlier periods claim their days first; later periods are cut
            // down to whatever days remain.
            foreach (var item in lista.OrderBy(x => x.FECHAINI))
            {
                var FECHAINI = item.FECHAINI;
                // An open end falls back to fechaFinPrestacion, then to today.
                var FECHAFIN = item.FECHAFIN ?? fechaFinPrestacion ?? DateTime.Today;

                // When a benefit end date is given, no period may run past it.
                if (fechaFinPrestacion != null && FECHAFIN > fechaFinPrestacion)
                    FECHAFIN = fechaFinPrestacion.Value;

                // Both ends are inclusive, so periods sharing a single day count as overlapping.
                // Kept entries always carry an end date, because one is set whenever they are
                // added.
                var lstHLconTraslape = listaNueva.Where(x => x.FECHAINI <= FECHAFIN && x.FECHAFIN >= FECHAINI).ToList();

                if (lstHLconTraslape != null && lstHLconTraslape.Any())
                {
                    foreach (var hlTraslape in lstHLconTraslape)
                    {
                        // For each overlapping kept period, a start not before that period's start
                        // moves to the day after its end, and an end not after its end moves to
                        // the day before its start. Example: with days 1 to 31 of a month kept, an
                        // item from day 15 to day 20 of the next month starts on day 1 of that
                        // next month and keeps its end. An item from day 10 to 20 inside the kept
                        // month ends up with its start after its end.
                        FECHAINI = FECHAINI >= hlTraslape.FECHAINI ? (hlTraslape.FECHAFIN ?? fechaFinPrestacion ?? DateTime.Today).AddDays(1) : FECHAINI;
                        FECHAFIN = FECHAFIN <= hlTraslape.FECHAFIN ? hlTraslape.FECHAINI.AddDays(-1) : FECHAFIN;
                    }

                    // An item that lies wholly inside kept periods ends with its start after its
                    // end, and nothing is added for it. Otherwise it is added once.
                    if (FECHAINI <= FECHAFIN)
                    {
                        // The copy carries only the code, the clipped dates, absences, fund fields
                        // and weeks. Other fields such as BASICO stay at their defaults.
                        var hl = new HistoriaLabConsolidada_MPP
                        {
                            CODHISTORIALABCONSOLIDADA = item.CODHISTORIALABCONSOLIDADA,
                            FECHAINI = FECHAINI,
                            FECHAFIN = FECHAFIN,
                            DIASAUSENCIAS = item.DIASAUSENCIAS,
                            EsFondoPrivado = item.EsFondoPrivado,
                            CodPensionFondoPrivado = item.CodFondoPrivado,
                            CodFondoPrivado = item.CodFondoPrivado,
                            Semanas = item.Semanas
                        };
                        listaNueva.Add(hl);
                    }
                }
                else
                {
                    // No overlap: the period is kept with its resolved end date and the same
                    // reduced set of fields.
                    listaNueva.Add(new HistoriaLabConsolidada_MPP
                    {
                        CODHISTORIALABCONSOLIDADA = item.CODHISTORIALABCONSOLIDADA,
                        FECHAINI = FECHAINI,
                        FECHAFIN = FECHAFIN,
                        DIASAUSENCIAS = item.DIASAUSENCIAS,
                        EsFondoPrivado = item.EsFondoPrivado,
                        CodPensionFondoPrivado = item.CodFondoPrivado,
                        CodFondoPrivado = item.CodFondoPrivado,
                        Semanas = item.Semanas
                    });
                }
            }
            // The result holds new objects, and the input items are left unchanged.
            return listaNueva;
        }

    }
}
