/*
 * Works out which pension type applies to a pension benefit request. DefinirTipoPension loads the
 * configured condition rows and gathers facts about the employee: contributed days, last
 * affiliation, private fund history, last employment link and pensioner payroll data. It filters
 * the rows by those facts, then walks the survivors in ORDEN order through per-type checks and
 * returns the first passing CODTIPOPENSION, or -1. DefinirTipoPensionSegundaOpinion maps the
 * request's type to an elected type through a second condition table, and a recognized type can
 * override that result. SeleccionarUltimaAfiliacionApi picks either an HTTP call or the database
 * as the source of the last affiliation.
 */
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.Proceso;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Xml.XPath;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using UltimaAfiliacionRequest = FendaNo.Modelo.PE.TO.UltimaAfiliacionRequest_TO;
using SolicitudPrestacionPensionViewModel = EvbeLio.PE.Modelo.SolicitudPrestacionPensionViewModel;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;
using Vinculacion_MPP = EvbeLio.PP.Modelo.Vinculacion_MPP;

namespace EvbeLio.PE.Proceso
{
    public partial class PrestacionPensionPrc : BasePrc
    {
        /// <summary>
        /// Metodo para decidir el tipo de prestacion por pension
        /// </summary>
        /// <param name="solicitudPrestacionPension">Solicitud prestacion</param>
        public decimal DefinirTipoPension(SolicitudPrestacionPensionViewModel solicitudPrestacionPension)
        {
            // The PrestacionPrc instance supplies messages, the benefit record and the pensioner
            // API call, and every return below happens inside its using block, before it is
            // disposed.
            using (PrestacionPrc prestacionPension = new PrestacionPrc(Motor))
            {
                List<PensionTipoCondicion_MPE> listPensionTipoCondicion = _prestacionPensionBD.SeleccionarPensionTipoCondicion();

                // A null or empty condition table throws a configured message instead of returning
                // -1, so missing configuration is reported apart from "no type matched".
                if (listPensionTipoCondicion == null || !listPensionTipoCondicion.Any())
                    throw new ApplicationException(PrestacionPrc.ObtenerMensaje(Motor, "PEDEFTIP1", ""));

                string sCodFondoColpensiones = ConfiguracionPrestacionPension(Motor, "CODFONCOLPENSIONES", "");
                if (String.IsNullOrWhiteSpace(sCodFondoColpensiones))
                    throw new ApplicationException("Debe configurar el código de fondo que identifica a colpensiones. Alias: PREPENCONF, CodEntrada: CODFONCOLPENSIONES");

                // The setting is a comma-separated list, e.g. "3,17" gives {3, 17}. The Select is
                // deferred, so the text is parsed each time Contains runs, and a non-numeric entry
                // only throws when there is history to compare.
                var codFondoColpensionesLista = sCodFondoColpensiones.Split(',').ToList().Select(x => Convert.ToDecimal(x));
                Prestacion_MPE prestacion = prestacionPension.Seleccionar(solicitudPrestacionPension.CodPrestacion);
                PrestacionInfo_MPE prestacionInfo = SeleccionarPrestacionInfo(solicitudPrestacionPension.CodPrestacion);
                PrestacionPension_MPE prestacionPensionB = SeleccionarPrestacionPension(solicitudPrestacionPension.CodPrestacion);
                FendaNo.Modelo.Pensionado.Empleado_MPP empleado = _prestacionPensionBD.SeleccionarEmpleado(prestacion.CODEMPLEADO);
                Vinculacion_MPP ultimaVinculacion;
                using (var vinculacionPrc = new EvbeLio.PP.Proceso.VinculacionPrc(Motor))
                    ultimaVinculacion = vinculacionPrc.SeleccionarVinculacionLista(solicitudPrestacionPension.Empleado.CODEMPLEADO, true)?.OrderBy(x => x.FECHAINGRESOEMPRESA).LastOrDefault();
                FM.Modelo.Afiliado_MFM ultimaAfiliacion = SeleccionarUltimaAfiliacionApi(prestacionInfo.CODTIPODOCUMENTO, prestacionInfo.NUMDOCUMENTO);
                // 0 stands for "no affiliation found" and is compared below with the pensioner
                // affiliate type for rows that set ESPENSIONADO.
                decimal codTipoAfiliado = ultimaAfiliacion?.CODTIPOAFILIADO ?? 0;
                List<HistoriaFondoPrivado_M> historiaFondoPrivado = CargarHistoriaFondosPrivados(solicitudPrestacionPension.CodPrestacion);
                // True only when some private fund history row has a code in the configured list;
                // null history counts as false.
                bool cotizoEnColpensiones = historiaFondoPrivado != null ? historiaFondoPrivado.Any(x => codFondoColpensionesLista.Contains(x.CodFondoPrivado)) : false;
                // First count of contributed days with the default options; it is recalculated
                // with other flags for posthumous types and for type 1.
                decimal cantidadTiempoCotizado = ObtenerDiasTotal(prestacion.CODEMPLEADO, solicitudPrestacionPension.CodPrestacion);
                // Posthumous types come from configuration (default 5 and 6) and skip the days
                // condition in the first filter.
                decimal[] listPosmorten = ObtenerArrayDecimal("POSMORTEN", "5,6");
                string sPorcentajeDeficiencia = ConfiguracionPrestacionPension(Motor, "PORCDEFIC", "25");
                // The request object itself is changed: a deficiency below the threshold (default
                // 25) becomes null, e.g. 20 becomes null while 30 stays; a null value stays null
                // because null >= 25 is false.
                solicitudPrestacionPension.PorcentajeDeficiencia = solicitudPrestacionPension.PorcentajeDeficiencia >= Convert.ToDecimal(sPorcentajeDeficiencia) ? solicitudPrestacionPension.PorcentajeDeficiencia : null;

                // Pensioner payroll data is looked up by document; it is used only to get the
                // detail type of the last pensioner link.
                AccionEsquemaPensionadosResult datosPensionado = prestacionPension.AccionEsquemaPensionadosApi((int)EvbeLio.PE.Modelo.EnumAccionEsquemaPensionados.DatosPensionadoPlanta, new AccionEsquemaPensionados_M()
                {
                    CodTipoDocumento = prestacionInfo.CODTIPODOCUMENTO,
                    NumeroDocumento = prestacionInfo.NUMDOCUMENTO
                });

                PensionadoVinculacion_M ultimaVinculacionPensionado = new PensionadoVinculacion_M();
                // Stays "" when there is no payroll data, and becomes null when a link or detail
                // is missing, so any row with PENFALLECIDOSITLAB is then dropped.
                string UltimaViculacionDet = "";
                if (datosPensionado.DatosPensionadoPlanta != null)
                {
                    ultimaVinculacionPensionado = datosPensionado.DatosPensionadoPlanta.PensionadoVinculacion?.FirstOrDefault();
                    UltimaViculacionDet = ultimaVinculacionPensionado?.VinculacionDet?.FirstOrDefault()?.TIPOREG.ToString();
                }

                // Each blank, null or "N" condition column acts as a wildcard. TIPOSOLICITANTE
                // "DOC" needs the employee to be the applicant and "BEN" needs someone else. EDAD
                // is a minimum unless VALIDAEDADMINIMA is "S", where it is a maximum: with EDAD
                // 57, age 60 passes only as a minimum. The days check passes for posthumous types
                // and for inverted rows, whose days are tested later. Percentage conditions pass
                // when either side is null. PENFALLECIDOSITLAB is a substring match, e.g. "1,3"
                // contains "3".
                listPensionTipoCondicion = listPensionTipoCondicion.Where(x =>
                (!x.CODREGIMENPENSION.HasValue || x.CODREGIMENPENSION == prestacionInfo.CODREGIMENPENSION) &&
                (string.IsNullOrWhiteSpace(x.TIPOSOLICITANTE) || (x.TIPOSOLICITANTE == "DOC" && prestacion.CODEMPLEADO == prestacionPensionB.CODSOLICITANTE || x.TIPOSOLICITANTE == "BEN" && prestacion.CODEMPLEADO != prestacionPensionB.CODSOLICITANTE)) &&
                (string.IsNullOrWhiteSpace(x.CODGENERO) || x.CODGENERO == empleado.SEXO) &&
                (!x.EDAD.HasValue || (solicitudPrestacionPension.Empleado.EDAD >= x.EDAD && (x.VALIDAEDADMINIMA == "N" || string.IsNullOrEmpty(x.VALIDAEDADMINIMA)) || x.VALIDAEDADMINIMA == "S" && solicitudPrestacionPension.Empleado.EDAD <= x.EDAD)) &&
                (x.DIASCOTIZADOS == null || (Enumerable.Contains(listPosmorten, x.CODTIPOPENSION)) || (cantidadTiempoCotizado >= x.DIASCOTIZADOS && (x.VALIDAMINIMOCOTIZADO == "N" || string.IsNullOrEmpty(x.VALIDAMINIMOCOTIZADO))
                || (x.VALIDAMINIMOCOTIZADO == "S" && cantidadTiempoCotizado <= x.DIASCOTIZADOS) || (x.DIASCOTIZADOS != null && x.INVERTIRCOMPARACIONDIAS == "S"))) &&
                (string.IsNullOrWhiteSpace(x.COTIZOENCOLPENSIONES) || x.COTIZOENCOLPENSIONES == "N" || (x.COTIZOENCOLPENSIONES == "S" && cotizoEnColpensiones)) &&
                (string.IsNullOrWhiteSpace(x.TIENEHIJOCONDISCAPACIDAD) || x.TIENEHIJOCONDISCAPACIDAD == "N" || (x.TIENEHIJOCONDISCAPACIDAD == "S" && solicitudPrestacionPension.TieneHijoConDiscapacidad)) &&
                (!x.PORCENTAJEINVALIDEZ.HasValue || !solicitudPrestacionPension.PorcentajeCapacidadLaboral.HasValue || solicitudPrestacionPension.PorcentajeCapacidadLaboral >= x.PORCENTAJEINVALIDEZ.Value) &&
                (!x.PORCENTAJEDEFICIENCIA.HasValue || !solicitudPrestacionPension.PorcentajeDeficiencia.HasValue || solicitudPrestacionPension.PorcentajeDeficiencia >= x.PORCENTAJEDEFICIENCIA.Value) &&
                (!x.CODMOTIVOINVALIDEZ.HasValue || x.CODMOTIVOINVALIDEZ == solicitudPrestacionPension.CodMotivoInvalidez) &&
                (string.IsNullOrWhiteSpace(x.ESPENSIONADO) || x.ESPENSIONADO == "N" || (codTipoAfiliado == (int)EvbeLio.FM.Modelo.EnumFMTipoAfiliado.Pensionado)) &&
                (string.IsNullOrWhiteSpace(x.PENFALLECIDOSITLAB) || (!string.IsNullOrEmpty(UltimaViculacionDet) && x.PENFALLECIDOSITLAB.Contains(UltimaViculacionDet)))
                ).ToList();

                // When any posthumous row survives, days are recounted with the alternate flags
                // and every remaining row is re-filtered, not only posthumous ones. The count is a
                // minimum unless VALIDAMINIMOCOTIZADO is "S"; a null DIASCOTIZADOS counts as 0.
                if (listPensionTipoCondicion.Exists(e => Enumerable.Contains(listPosmorten, e.CODTIPOPENSION)))
                {
                    cantidadTiempoCotizado = ObtenerDiasTotal(prestacion.CODEMPLEADO, solicitudPrestacionPension.CodPrestacion, null, true, false, true);

                    listPensionTipoCondicion = listPensionTipoCondicion.Where(x =>
                    (x.VALIDAMINIMOCOTIZADO != "S" && cantidadTiempoCotizado >= x.DIASCOTIZADOS.GetValueOrDefault()) || (x.VALIDAMINIMOCOTIZADO == "S" && cantidadTiempoCotizado <= x.DIASCOTIZADOS.GetValueOrDefault())
                    ).ToList();
                }

                // The first row in ORDEN that passes every check wins, so ORDEN decides priority
                // among overlapping rows.
                foreach (var item in listPensionTipoCondicion.OrderBy(x => x.ORDEN))
                {
                    // Unlike the filter, this needs the capacity percentage to be present on both
                    // sides or absent on both sides.
                    if (item.PORCENTAJEINVALIDEZ != null && solicitudPrestacionPension.PorcentajeCapacidadLaboral == null || item.PORCENTAJEINVALIDEZ == null && solicitudPrestacionPension.PorcentajeCapacidadLaboral != null)
                        continue;
                    // Same both-or-neither rule for the deficiency percentage, after it was
                    // cleared below the threshold.
                    if (item.PORCENTAJEDEFICIENCIA != null && solicitudPrestacionPension.PorcentajeDeficiencia == null || item.PORCENTAJEDEFICIENCIA == null && solicitudPrestacionPension.PorcentajeDeficiencia != null)
                        continue;
                    // A row that names a child-with-disability condition fits only requests that
                    // have one, and a row without it only requests that don't.
                    if (!string.IsNullOrEmpty(item.TIENEHIJOCONDISCAPACIDAD) && !solicitudPrestacionPension.TieneHijoConDiscapacidad || string.IsNullOrEmpty(item.TIENEHIJOCONDISCAPACIDAD) && solicitudPrestacionPension.TieneHijoConDiscapacidad)
                        continue;
                    if (item.CODTIPOPENSION == 1)
                    {
                        // Type 1 recounts days with the alternate flags and needs at least
                        // DIASCOTIZADOS; a null DIASCOTIZADOS makes the comparison false, so the
                        // row is not skipped.
                        cantidadTiempoCotizado = ObtenerDiasTotal(prestacion.CODEMPLEADO, solicitudPrestacionPension.CodPrestacion, null, true, false, true);
                        if (cantidadTiempoCotizado < item.DIASCOTIZADOS)
                            continue;
                    }
                    // The row needs contributions within the last COTIZACIONAÑOSATRAS years before
                    // a reference date. That date is the benefit's creation date; category 2 uses
                    // the structuring date, and category 3 uses the death date, or the structuring
                    // date for type 7 when it is present.
                    if (item.COTIZACIONAÑOSATRAS != null && item.DIASCOTIZADOS != null)
                    {
                        DateTime fechaLimite = prestacion.FECHACREACION;

                        var tipoPension = SeleccionarTipoPension(item.CODTIPOPENSION);

                        if (tipoPension.CODCATEGORIAPENSION == 2 && solicitudPrestacionPension.FechaEstructuracion != null)
                            fechaLimite = (DateTime)solicitudPrestacionPension.FechaEstructuracion;
                        else
                        if (tipoPension.CODCATEGORIAPENSION == 3 && solicitudPrestacionPension.FechaDeceso != null)
                            fechaLimite = item.CODTIPOPENSION == 7 && solicitudPrestacionPension.FechaEstructuracion != null ? (DateTime)solicitudPrestacionPension.FechaEstructuracion : (DateTime)solicitudPrestacionPension.FechaDeceso;

                        // E.g. a reference date of 15/03/2024 with 3 years gives 15/03/2021. A day
                        // 31 or a 29 February moves one day forward: 31/05 becomes 01/06 and
                        // 29/02/2020 becomes 01/03/2020.
                        fechaLimite = fechaLimite.AddYears(Convert.ToInt32(item.COTIZACIONAÑOSATRAS.Value) * -1);
                        //valida si la fecha es el ultimo dia del mes
                        if (fechaLimite.Day == 31 || fechaLimite.Month == 2 && fechaLimite.Day == 29)
                            fechaLimite = fechaLimite.AddDays(1);

                        // Counts the days contributed from fechaLimite onward; zero skips the row
                        // whatever the inversion flag says.
                        int cantidadTiempoCotizadoAños = ObtenerDiasTotal(solicitudPrestacionPension.Empleado.CODEMPLEADO, solicitudPrestacionPension.CodPrestacion, fechaLimite);
                        if (cantidadTiempoCotizadoAños == 0)
                            continue;

                        // Normally the window needs at least DIASCOTIZADOS days; when inverted it
                        // needs fewer. E.g. 1300 days against 1000 passes normally and is skipped
                        // when inverted.
                        bool invertirComparacionDias = item.INVERTIRCOMPARACIONDIAS == "S";
                        if (invertirComparacionDias && (decimal)cantidadTiempoCotizadoAños >= item.DIASCOTIZADOS.Value)
                            continue;
                        else if (!invertirComparacionDias && (decimal)cantidadTiempoCotizadoAños < item.DIASCOTIZADOS.Value)
                            continue;
                    }
                    //si es una solicitud de tipo 15 de edad de retiro debe validar que el retiro haya sido confirmado
                    if (item.CODTIPOPENSION == 15)
                    {
                        // Retirement by age needs a retirement date on the last link with
                        // RETIROCONFIRMADO 'S'.
                        if (ultimaVinculacion.RETIROFECHA == null || ultimaVinculacion.RETIROCONFIRMADO != 'S')
                            continue;
                        // The forced-retirement cause code comes from configuration with default
                        // 0, and the link's cause must equal it.
                        decimal codCausaRetiroForzoso = Convert.ToDecimal(Motor.LeerConfiguracion2("COD_CAURET_FOR", "0"));
                        //vailda la causal de retiro que se configura para verificar el retiro unilateral
                        if (ultimaVinculacion.CODCAUSARETIRO == null || ultimaVinculacion.CODCAUSARETIRO != codCausaRetiroForzoso)
                            continue;

                        // Age is measured at the retirement date, not today, and must reach the
                        // row's EDAD.
                        int edadSolictante = CalcularEdad(solicitudPrestacionPension.Empleado.FECHANACIMIENTO, (DateTime)ultimaVinculacion.RETIROFECHA);
                        //valida si el solicitante cumple con la edad necesaria para aplicar la edad de retiro
                        if (edadSolictante < item.EDAD)
                            continue;
                    }
                    //si es una mesada adicional para herederos debe ser una prestacion de esta caracteristica
                    if (item.CODTIPOPENSION == 17)
                    {
                        // The row's heirs flag must equal the benefit's heirs-request flag, so
                        // type 17 only fits requests of that kind.
                        if (item.ESMESADAHEREDEROS != prestacionPensionB.ESSOLICITUDMESADAHEREDEROS)
                            continue;
                    }
                    return item.CODTIPOPENSION;
                }
                // -1 means no configured type fits the request.
                return -1;
            }
        }

        /// <summary>
        /// Método para determinar el tipoPensión de una prestación por pensión (Segunda opinión)
        /// </summary>
        public decimal? DefinirTipoPensionSegundaOpinion(SolicitudPrestacionPensionViewModel solicitudPrestacionPension)
        {
            // An empty second table returns null instead of throwing, unlike DefinirTipoPension.
            List<PensionTipoCondicion2_MPE> listPensionTipoCondicion = _prestacionPensionBD.SeleccionarPensionTipoCondicion2();

            if (listPensionTipoCondicion == null || !listPensionTipoCondicion.Any())
            {
                return null;
            }

            // Keeps rows for the request's current type whose date test holds: "A" needs
            // FechaDictamen before FECHAEFECTIVA, "D" needs it on or after. Capacity must reach
            // the row's threshold and the motive must match. A null date or percentage makes a
            // lifted comparison false, so the row drops. The first match gives the elected type,
            // otherwise null.
            decimal? tipoPensionElegida = listPensionTipoCondicion.Where(item => item.CODTIPOPENSION == solicitudPrestacionPension.CodTipoPension)
                .Where(item => (item.FECHAEFECTIVA != null && !String.IsNullOrWhiteSpace(item.TIPOCOMPARACIONFECHA)
                && item.TIPOCOMPARACIONFECHA == "A" && (solicitudPrestacionPension.FechaDictamen < item.FECHAEFECTIVA))
                || (item.TIPOCOMPARACIONFECHA == "D" && (solicitudPrestacionPension.FechaDictamen >= item.FECHAEFECTIVA)))
                .Where(item => solicitudPrestacionPension.PorcentajeCapacidadLaboral >= item.PORCENTAJECAPACIDADLABORAL)
                .Where(item => solicitudPrestacionPension.CodMotivoInvalidez == item.CODMOTIVOINVALIDEZ)
                .Select(item => (decimal?)item.CODTIPOPENSIONELEGIDA)
                .FirstOrDefault();

            // A recognized type replaces the first result, even with null. Its inverse-homologated
            // code selects rows marked ESPENRECONOCIDA "S", and the date test is not applied here.
            if (solicitudPrestacionPension.CodTipoPensionReconocida.HasValue)
            {
                decimal codTipoPensionHomologada = SolicitudPrestacionPensionPrc.HomologarTipoPrestacionPensionInversa(solicitudPrestacionPension.CodTipoPensionReconocida.Value, Motor);
                tipoPensionElegida = listPensionTipoCondicion.Where(item => item.CODTIPOPENSION == codTipoPensionHomologada)
                .Where(item => solicitudPrestacionPension.PorcentajeCapacidadLaboral >= item.PORCENTAJECAPACIDADLABORAL)
                .Where(item => solicitudPrestacionPension.CodMotivoInvalidez == item.CODMOTIVOINVALIDEZ)
                .Where(item => solicitudPrestacionPension.CodTipoPensionReconocida.HasValue)
                .Where(item => item.ESPENRECONOCIDA == "S")
                .Select(item => (decimal?)item.CODTIPOPENSIONELEGIDA)
                .FirstOrDefault();
            }

            return tipoPensionElegida;
        }

        /// <summary>
        /// The HTTP endpoint from UriUltimaAfiliacion is used with the first entity whose USARAPI
        /// is "S", but only when UsaBDFOMAG is not "S". Otherwise the database is queried. If that
        /// entity has no connection, null is returned and the database is not tried.
        /// </summary>
        public FM.Modelo.Afiliado_MFM SeleccionarUltimaAfiliacionApi(decimal codTipoDocumento, string numDocumento)
        {
            FM.Modelo.Afiliado_MFM ultimaAfiliacion = null;
            using (PrestacionEconomicaPrc prestacionPrc = new PrestacionEconomicaPrc(Motor))
            {

                string usaApi = ConfigurationManager.AppSettings["UsaBDFOMAG"];
                Entidad_MH entidadMH = prestacionPrc.SeleccionarEntidadLista().FirstOrDefault(x => x.USARAPI == "S");

                if (usaApi != "S" && entidadMH != null)
                {
                    Conexion_MH conexionMH = prestacionPrc.SeleccionarConexion(entidadMH.CODCONEXION);
                    if (conexionMH != null)
                    {
                        string uriUltimaAfiliacion = System.Configuration.ConfigurationManager.AppSettings["UriUltimaAfiliacion"];
                        var request = new UltimaAfiliacionRequest() { CodTipoDocumento = codTipoDocumento, NumeroDocumento = numDocumento };
                        ultimaAfiliacion = prestacionPrc.ClienteHttpPrestaciones<FM.Modelo.Afiliado_MFM, UltimaAfiliacionRequest>(uriUltimaAfiliacion, request, conexionMH);
                    }
                }
                else
                    ultimaAfiliacion = SeleccionarUltimaAfiliacion(codTipoDocumento, numDocumento);
            }
            // May be null when no source finds an affiliation; DefinirTipoPension treats that as
            // affiliate type 0.
            return ultimaAfiliacion;
        }

        public FM.Modelo.Afiliado_MFM SeleccionarUltimaAfiliacion(decimal codTipoDocumento, string numDocumento)
        {
            return _prestacionPensionBD.SeleccionarUltimaAfiliacion(codTipoDocumento, numDocumento);
        }
    }
}
