/*
 * Manages the pension-fund history and beneficiaries of an OT benefit: it copies or deletes funds
 * marked as previous ("S"), saves fund periods with their day counts, and recalculates the days
 * each fund period shares with the employee's SED work history. GuardarHistoriaFondoPrivado drives
 * the main flow. It stores one fund period, then GuardarDiasDivididos reloads every fund of the
 * benefit and CalcularTiemposDivididos writes half of each overlap back per fund record. For
 * periods that are not previous, it then recomputes the cuota-parte flag. Other members look up
 * and reset reference radicado data and check required documents.
 */
using FendaNo.BD;
using FendaNo.BD.PE;
using FendaNo.BD.PE.TO;
using FendaNo.Comun.HG;
using FendaNo.Comun.HG.TO;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.Proceso.PE.TO
{
	public partial class PrestacionOTPrc : BasePrc
	{
		/// <summary>
		/// Checks the insert permission before touching the model, so a denied call changes
		/// nothing. It then builds the full name from single-space-separated parts, skipping a
		/// blank second name or second surname: NOMBRE1 "A", NOMBRE2 "", APELLIDO1 "C", APELLIDO2
		/// null gives "A C".
		/// </summary>
		public void GuardarBeneficiario(PrestacionOTBeneficiario_MPE beneficiario)
        {
            _prestacionPrc.ValidarPermiso(Motor, "OTBeniciario", "I");

            beneficiario.NOMBRECOMPLETO = beneficiario.NOMBRE1;
            beneficiario.NOMBRECOMPLETO += string.IsNullOrWhiteSpace(beneficiario.NOMBRE2) ? string.Empty : " " + beneficiario.NOMBRE2;
            beneficiario.NOMBRECOMPLETO += " " + beneficiario.APELLIDO1;
            beneficiario.NOMBRECOMPLETO += string.IsNullOrWhiteSpace(beneficiario.APELLIDO2) ? string.Empty : " " + beneficiario.APELLIDO2;

            // The representative's full name is built only when RPTENOMBRE1 is not the literal
            // "NA". Otherwise RPTENOMBRECOMPLETO keeps whatever value it arrived with.
            if (beneficiario.RPTENOMBRE1 != "NA")
            {
                beneficiario.RPTENOMBRECOMPLETO = beneficiario.RPTENOMBRE1;
                beneficiario.RPTENOMBRECOMPLETO += string.IsNullOrWhiteSpace(beneficiario.RPTENOMBRE2) ? string.Empty : " " + beneficiario.RPTENOMBRE2;
                beneficiario.RPTENOMBRECOMPLETO += " " + beneficiario.RPTEAPELLIDO1;
                beneficiario.RPTENOMBRECOMPLETO += string.IsNullOrWhiteSpace(beneficiario.RPTEAPELLIDO2) ? string.Empty : " " + beneficiario.RPTEAPELLIDO2;
            }

            _prestacionOTBD.InsertarBeneficiario(beneficiario);
        }

        public void EliminarBeneficiario(decimal codBeneficiario)
        {
            _prestacionOTBD.EliminarBeneficiario(codBeneficiario);
        }

		/// <summary>
		/// Mode "I" copies the fund history of the referenced pension into this benefit as previous
		/// records. Mode "D" removes them. Any other mode does nothing.
		/// </summary>
		public void ModificarFondosPrivadoOT(decimal codPrestacion, decimal codPrestacionRef, string modo)
        {
            if (modo == "I")
            {
                var listaFondosPrivados = new List<HistoriaFondoPrivado_M_TO>();
                var listaPresOTFondoPrivado = new List<HistoriaOTFondoPrivado_M_TO>();
                listaFondosPrivados = _prestacionPensionPrc.CargarHistoriaFondosPrivados(codPrestacionRef);
                listaPresOTFondoPrivado = ConvertAPresOTFondoPrivado(codPrestacion, listaFondosPrivados);

                // The cut-off date for the divided days is the OT pension's status date, falling
                // back to the referenced pension's status date when the first is null.
                PrestacionOTPen_MPE prestacionOTPensionRef = SeleccionarPrestacionPen(codPrestacion);
                PrestacionPension_MPE prestacionPensionRef = _prestacionPensionPrc.SeleccionarPrestacionPension(codPrestacionRef);

                // Each item goes through the full save path, so divided days are recalculated once
                // per copied fund. Because the items are flagged "S", the cuota-parte update is
                // skipped for them.
                foreach (var item in listaPresOTFondoPrivado)
                    GuardarHistoriaFondoPrivado(item, prestacionOTPensionRef.FECHASTATUS ?? prestacionPensionRef.FECHASTATUS);
            }

            if (modo == "D")
            {
                // Deleting only the "S" rows leaves fund periods entered directly on the benefit
                // untouched.
                var listaFondosPrivados = CargarPresOTFondosPrivado(codPrestacion);
                foreach (var item in listaFondosPrivados.FindAll(x => x.ESPREVIO == "S")) //Solo elimina los previos
                    EliminarPresOTFondosPrivado(item.CODPENSIONFONDOPRIVADO);
            }
        }
		
        /// <summary>
        /// Maps each source fund to an OT record under the target benefit code and always flags it
        /// as previous. SemanasStr comes from the nullable Semanas, so a null week count becomes an
        /// empty string.
        /// </summary>
        public List<HistoriaOTFondoPrivado_M_TO> ConvertAPresOTFondoPrivado(decimal codPrestacion, List<HistoriaFondoPrivado_M_TO> listobjeto)
        {
            var listObjetoSalida = listobjeto.Select(fp => new HistoriaOTFondoPrivado_M_TO()
            {
                CodPensionFondoPrivado = fp.CodPensionFondoPrivado,
                CodPrestacion = codPrestacion,
                CodFondoPrivado = fp.CodFondoPrivado,
                FechaIni = fp.FechaIni,
                FechaFin = fp.FechaFin,
                Dias = fp.Dias,
                FondoPrivado = fp.FondoPrivado,
                Semanas = fp.Semanas,
                Salario = fp.Salario,
                DiasDivididos = fp.DiasDivididos, 
                SemanasStr = fp.Semanas.ToString(),
                EsPrevio="S",
            }).ToList();

            return listObjetoSalida;
        }

        public PrestacionOTPen_MPE SeleccionarPrestacionPen(decimal codPrestacion)
        {
            return _prestacionOTBD.SeleccionarPrestacionPen(codPrestacion);
        }
        /// <summary>
        /// Rejects a period whose start is after its end. For funds in the Colpensiones code list,
        /// days come from the entered weeks. For other funds, days come from the period dates.
        /// </summary>
        public void GuardarHistoriaFondoPrivado(HistoriaOTFondoPrivado_M_TO modeloEntrada, DateTime fechaCorte)
        {
            if (modeloEntrada.FechaIni > modeloEntrada.FechaFin)
                throw new ApplicationException("La fecha inicial debe ser menor a la fecha final");

            var pres_FondoPrivado = new PresOTFondoPrivado_MPE
            {
                CODPRESTACION = modeloEntrada.CodPrestacion,
                CODFONDOPRIVADO = modeloEntrada.CodFondoPrivado,
                FECHAINI = modeloEntrada.FechaIni,
                FECHAFIN = modeloEntrada.FechaFin,
                ESPREVIO = modeloEntrada.EsPrevio
            };
            //Calcula días
            List<decimal> codFondoColpensionesLista = _prestacionPensionPrc.CodigosFondoColpensiones().ToList();

            if (codFondoColpensionesLista.Contains(modeloEntrada.CodFondoPrivado)) //colpensiones
            {
                // SemanasStr is validated instead of Semanas because the text is what gets parsed
                // on the next lines. Parsing also overwrites the model's Semanas.
                if (!Validar_TO.EsNumero(modeloEntrada.SemanasStr))
                    throw new ApplicationException("Debe ingresar las semanas cotizadas para este fondo");

                modeloEntrada.Semanas = Convert.ToDecimal(modeloEntrada.SemanasStr);
                pres_FondoPrivado.SEMANAS = modeloEntrada.Semanas;
                pres_FondoPrivado.DIAS = DiferenciaSemanas(modeloEntrada.Semanas.Value);
            }
            else
            {
                // Must run before GuardarDiasDivididos, which reloads the fund history from
                // storage and, for Colpensiones periods lying inside a SED period, reads the
                // stored DIAS back.
                pres_FondoPrivado.DIAS = Fecha_TO.DiferenciaDias(modeloEntrada.FechaIni, modeloEntrada.FechaFin);
            }
            //Guarda la pesión fondo privado y los días
            _prestacionOTBD.GuardarPensionFondoPrivado(pres_FondoPrivado);

            //Guarda los días divididos del fondo
            GuardarDiasDivididos(modeloEntrada.CodPrestacion, fechaCorte);

            // Only non-previous periods affect the cuota-parte flag, matching the EsPrevio filter
            // in EsCuotaParte.
            if (modeloEntrada.EsPrevio != "S")
            {
                string esCuotaParte = EsCuotaParte(modeloEntrada.CodPrestacion);
                ActualizarPrestacionPensionCuotaParte(modeloEntrada.CodPrestacion, esCuotaParte);
            }
        }

        /// <summary>
        /// Converts weeks to days at seven per week, for example 10 weeks gives 70 days.
        /// </summary>
        private decimal DiferenciaSemanas(decimal semanas)
        {
            return semanas * 7;
        }

        /// <summary>
        /// Recomputes divided days for every fund of the benefit, not only the one just saved. The
        /// setting PREPEN_GUADIADIV defaults to "S", and only an explicit "N" skips the work.
        /// </summary>
        public void GuardarDiasDivididos(decimal codPrestacion, DateTime fechaCorte)
        {
            //Si config esta desactivada ==> no calcula dias divididos y retorna
            if (MotorExtension.LeerConfiguracion2(Motor, "PREPEN_GUADIADIV", "S") == "N") return;

            PrestacionInfo_MPE objPrestacionInfo = _prestacionPensionPrc.SeleccionarPrestacionInfo(codPrestacion);
            // Keeps only SED history entries that are hiring events and not retirement events.
            // These are the periods the funds are compared against.
            var historiaSED = _historiaLabConsolidadaPrc.SeleccionarListaXEmpleado(objPrestacionInfo.CODEMPLEADO).FindAll(x => x.ESNOVEDADVINCULACION == "S" && !x.EsNovedadRetiro);

            //Fondos
            var fondosta33 = _prestacionPensionPrc.ObtenerArrayDecimal("LEY33DE1985", "202");
            var fondosprivados = _prestacionPensionPrc.ObtenerArrayDecimal("CODFONPRIVADO", "");

            var listaFondoPrivado = CargarHistoriaFondosPrivados(codPrestacion);

            // When the employee's pension regime is in the LEY33DE1985 list, funds listed under
            // CODFONPRIVADO are left out of the overlap calculation. A null regime keeps all
            // funds.
            if (objPrestacionInfo.CODREGIMENPENSION != null && fondosta33.Contains((decimal)objPrestacionInfo.CODREGIMENPENSION)) //Pensionados Ley33 de 1985
            {
                listaFondoPrivado = listaFondoPrivado.FindAll(x => !fondosprivados.Contains(x.CodFondoPrivado));
            }

            CalcularTiemposDivididos(historiaSED, HistoriaFondoAHistoriaLab(listaFondoPrivado), fechaCorte);
        }
		
        public List<HistoriaOTFondoPrivado_M_TO> CargarHistoriaFondosPrivados(decimal codPrestacion, DateTime? fechaDesde = null)
        {
            return _prestacionOTBD.CargarHistoriaFondosPrivados(codPrestacion, fechaDesde);
        }
		
        /// <summary>
        /// For each fund period in start order, finds every SED period that overlaps it and writes
        /// a running half-day total to that fund's record. Open-ended periods are closed at
        /// fechaCorte by mutating the passed items in place. With actualizarTiempos false, it only
        /// computes and optionally logs. With generarLog true, it needs the _sw writer.
        /// </summary>
        public void CalcularTiemposDivididos(IEnumerable<HistoriaLabConsolidada_MPP> historiaSED, IEnumerable<HistoriaLabConsolidada_MPP> historiaOtros, DateTime fechaCorte, bool actualizarTiempos = true, bool generarLog = false)
        {
            if (generarLog)
            {
                _sw.WriteLine();
                _sw.WriteLine($"----- Fracciones Compartidas entre SED y Otros - FechaCorte {fechaCorte:yyyy-MM-dd} -----");
                _sw.WriteLine();
            }

            foreach (var item in historiaSED.Where(x => x.FECHAFIN == null))
                item.FECHAFIN = fechaCorte;

            foreach (var item in historiaOtros.Where(x => x.FECHAFIN == null))
                item.FECHAFIN = fechaCorte;

            // The setting must hold comma-separated numbers only; empty entries are dropped. A
            // non-numeric entry makes Convert.ToDecimal throw.
            var codFondoColpensioneLi = _prestacionPensionPrc.CodigosFondoColpensiones();
            int diasCompartidos;
            bool tieneFraccion = true;
            foreach (var itemOtros in historiaOtros.OrderBy(x => x.FECHAINI))
            {
                // Two periods overlap when each one starts no later than the other ends. Touching
                // periods, where one ends on the day the other starts, count as overlapping.
                var fraccionesSimultaneas = historiaSED.Where(x => x.FECHAINI <= itemOtros.FECHAFIN && x.FECHAFIN >= itemOtros.FECHAINI);
                int diasDivididosAcumulados = 0;
                foreach (var itemSed in fraccionesSimultaneas.OrderBy(x => x.FECHAINI))
                {
                    // The record code is needed for the update, so a fund without one fails only
                    // once it actually overlaps a SED period.
                    if (itemOtros.CodPensionFondoPrivado == null)
                        throw new ApplicationException("No fue posible actualizar los días compartidos");

                    // The shared interval is the later of the two starts through the earlier of
                    // the two ends, further capped at fechaCorte.
                    DateTime fechaini = itemOtros.FECHAINI > itemSed.FECHAINI ? itemOtros.FECHAINI : itemSed.FECHAINI;
                    DateTime? fechafin = itemOtros.FECHAFIN < itemSed.FECHAFIN ? itemOtros.FECHAFIN : itemSed.FECHAFIN;
                    fechafin = fechafin < fechaCorte ? fechafin : fechaCorte;
                    // An overlap that lies wholly after the cut-off date shares no days.
                    if (fechaini > fechafin)
                        continue;

                    
                    // tieneFraccion is false when the fund period lies entirely within the SED
                    // period. Only then, and only for a Colpensiones fund, the stored DIAS,
                    // derived from weeks, replace the date difference.
                    tieneFraccion = itemOtros.FECHAINI < itemSed.FECHAINI || (itemOtros.FECHAFIN > itemSed.FECHAFIN);

                    if (!tieneFraccion && itemOtros.CodFondoPrivado.HasValue && codFondoColpensioneLi.Contains(itemOtros.CodFondoPrivado.Value))
                    {
                        var pesionFondoPrivado = _prestacionOTBD.SeleccionarPensionFondoPrivado(itemOtros.CodPensionFondoPrivado.Value);

                        if (pesionFondoPrivado == null)
                            throw new ApplicationException("No fue posible actualizar los días compartidos. Fondo desconocido");

                        diasCompartidos = Convert.ToInt32(pesionFondoPrivado.DIAS);
                    }
                    else
                    {
                        // A start on day 31 is moved back one day, for example 2020-01-31 becomes
                        // 2020-01-30, before counting days.
                        if (fechaini.Day == 31) fechaini = fechaini.AddDays(-1);

                        diasCompartidos = Fecha_TO.DiferenciaDias(fechaini, fechafin.Value);
                    }

                    // diasCompartidos / 2 is integer division, so odd counts round down: 45 gives
                    // 22. With overlaps of 30 and 45 days against one fund, the writes are 15 and
                    // then 37, so the last write holds the fund's total.
                    var diasDivididos = System.Convert.ToInt32(diasCompartidos / 2);
                    diasDivididosAcumulados += diasDivididos;

                    if (actualizarTiempos)
                        _prestacionOTBD.ActualizarPensionFondoDiasDivididos(itemOtros.CodPensionFondoPrivado.Value, diasDivididosAcumulados);

                    if (generarLog) _sw.WriteLine($"DETALLE - FECHAINI: {fechaini:yyyy-MM-dd}, FECHAFIN: {fechafin: yyyy-MM-dd}, DIAS: { diasCompartidos}, DIAS DIVIDIDOS: {diasDivididos}");
                }
            }
        }
		
        /// <summary>
        /// Adapts fund periods to the work-history model so CalcularTiemposDivididos can treat them
        /// like SED entries. It carries the record code and weeks that the overlap loop reads. A
        /// null list yields null.
        /// </summary>
        private List<HistoriaLabConsolidada_MPP> HistoriaFondoAHistoriaLab(List<HistoriaOTFondoPrivado_M_TO> listaFondoPrivado)
        {
            return listaFondoPrivado?.Select(x => new HistoriaLabConsolidada_MPP()
            {
                FECHAINI = x.FechaIni,
                FECHAFIN = x.FechaFin,
                EsFondoPrivado = true,
                CodFondoPrivado = x.CodFondoPrivado,
                CodPensionFondoPrivado = x.CodPensionFondoPrivado,
                Semanas = x.Semanas
            }).ToList();
        }
        /// <summary>
        /// Returns "S" when at least one non-previous fund is neither a Colpensiones fund nor in
        /// the CODFONPRIVADO list. Otherwise it returns "N", including when there are no funds.
        /// </summary>
        public string EsCuotaParte(decimal codPrestacion)
        {
            //CuotaParte es cuando existe un fondo diferente a colpensiones
            var codFondoColpensionesLis = _prestacionPensionPrc.CodigosFondoColpensiones();


            var fondosprivados = _prestacionPensionPrc.ObtenerArrayDecimal("CODFONPRIVADO", "");

            var listaFondoPrivado = CargarHistoriaFondosPrivados(codPrestacion);
            listaFondoPrivado = listaFondoPrivado.FindAll(x => x.EsPrevio != "S" && !codFondoColpensionesLis.Contains(x.CodFondoPrivado) && !fondosprivados.Contains(x.CodFondoPrivado));

            return listaFondoPrivado.Any() ? "S" : "N";
        }

        public void ActualizarPrestacionPensionCuotaParte(decimal codPrestacion, string esCuotaParte)
        {
            _prestacionOTBD.ActualizarPrestacionPensionCuotaParte(codPrestacion, esCuotaParte);
        }

        /// <summary>
        /// Builds reference pension data for the benefit with type "PEN". A lookup by
        /// numVinculacionRef takes precedence, and the radicado is used only when no vinculación
        /// number is given.
        /// </summary>
        public PrestacionOTData_M_TO ObtenerRadicadosPension(decimal codPrestacion, decimal? numVinculacionRef = null, string numRadicado = "")
        {
            
            var respuesta = new PrestacionOTData_M_TO() { CodPrestacion = codPrestacion, Tipo = "PEN" };
            var prestacionOT_V = SeleccionarPrestacionOT(codPrestacion);
            var pensionado = new PensionadoOTDatos_TO();
            var prestacionPensionRef = new PrestacionPension_MPE();
            if (numVinculacionRef != null) pensionado = ConsultarPensionadosOT(numVinculacionRef.Value);
            if (numVinculacionRef == null && !string.IsNullOrWhiteSpace(numRadicado)) pensionado = ConsultarPensionadosOT(numRadicado);
            //Consultar datos de la prestación pensión ref
            prestacionPensionRef = _prestacionPensionPrc.SeleccionarPrestacionPension(prestacionOT_V.CODPRESTACIONREF ?? default(int));

            // The current and the reference date fields receive identical values, each preferring
            // the pensioner lookup and falling back to the referenced pension.
            respuesta.FechaStatus = pensionado?.FechaStatus ?? prestacionPensionRef?.FECHASTATUS;
            respuesta.FechaEfectividad = pensionado?.FechaEfectividad ?? prestacionPensionRef?.FECHAEFECTIVIDAD ?? default(DateTime?);

            respuesta.FechaStatusRef = pensionado?.FechaStatus ?? prestacionPensionRef?.FECHASTATUS;
            respuesta.FechaEfectividadRef = pensionado?.FechaEfectividad ?? prestacionPensionRef?.FECHAEFECTIVIDAD ?? default(DateTime?);
            respuesta.FechaPrescripcionRef = prestacionPensionRef?.FECHAPRESCRIPCION ?? default(DateTime?);

            // Mesada values, vinculación number and identifier come only from the pensioner
            // lookup, so they stay unset when it yields null.
            if (pensionado != null)
            {
                respuesta.ValorMesadaStatus = pensionado.ValorStatus;
                respuesta.ValorMesadaEfectividad = pensionado.ValorMesada;
                respuesta.ValorMesadaStatusRef = pensionado.ValorStatus;
                respuesta.ValorMesadaEfectividadRef = pensionado.ValorMesada;
                respuesta.NumVinculacionRef = pensionado.NumVinculacionRef;
                respuesta.Identificador = pensionado.IdentificadorRef;
            }

            return respuesta;
        }

        public PensionadoOTDatos_TO ConsultarPensionadosOT(decimal numVinculacionRef)
        {
            return null;
        }

        public PensionadoOTDatos_TO ConsultarPensionadosOT(string numeroRadicado)
        {
            return null;
        }

        public void ActualizarFechaStatus(decimal codPrestacion, DateTime? fechaStatus)
        {
            _prestacionOTBD.ActualizarFechaStatus(codPrestacion, fechaStatus);
        }

        /// <summary>
        /// The connection string comes from the employee's latest entity and is passed to the
        /// beneficiary deletion. Previous beneficiaries are removed for any type. Previous funds
        /// are removed only for type "PEN".
        /// </summary>
        public void ResetRadicadoPrevioOT(decimal codPrestacion, string tipo)
        {
            var respuesta = new PrestacionOTData_M_TO() {CodPrestacion = codPrestacion,Tipo = tipo };

            var prestacionOT_V = _prestacionOTBD.SeleccionarPrestacionOT(codPrestacion);

            var listCodEmpleado = new List<decimal>();
            listCodEmpleado.Add(prestacionOT_V.CODEMPLEADO);

            decimal CodEntidad = ObtenerUltimaEntidad(listCodEmpleado);
            string cadenaConexionDefecto = ObtenerCadenaConexion(Motor, CodEntidad);

            //Eliminar Beneficiarios Previos OT
            ModificarBeneficiariosOT(respuesta.CodPrestacion, 0, "D",
                                                respuesta.Tipo, cadenaConexionDefecto);

            //Eliminar Fondos Privados Previos
            if (respuesta.Tipo == "PEN")
            {
                ModificarFondosPrivadoOT(respuesta.CodPrestacion, 0, "D");
            }

            // The response sent here carries only the benefit code and type, since nothing else is
            // filled in before this call.
            ActualizarRadicadosRefOT(respuesta);
        }

        /// <summary>
        /// Unlike ResetRadicadoPrevioOT, this deletes no beneficiaries or funds. It only passes a
        /// "PEN" response carrying just the benefit code to the reference update.
        /// </summary>
        public void ResetRadicadoPrevioPensionOT(decimal codPrestacion)
        {
            var respuesta = new PrestacionOTData_M_TO() { CodPrestacion = codPrestacion, Tipo = "PEN" };

            ActualizarRadicadosPensionRefOT(respuesta);
        }

        public void ActualizarRadicadosPensionRefOT(PrestacionOTData_M_TO respuesta)
        {
            _prestacionOTBD.ActualizarRadicadosPensionRefOT(respuesta);
        }

        //Validaciones
        public void ValidarSolicitud(decimal codPrestacion, decimal codTipoPrestacionPadre, decimal codTipoPrestacion, decimal codTipoTramite)
        {
            // A false result from the document check aborts the request with an exception.
            // Otherwise the method returns without a value.
            var tieneDocSolicitud = _prestacionOTBD.ValidarDocumentos(codPrestacion, codTipoPrestacionPadre, codTipoPrestacion, codTipoTramite);
            //Sin documento ==> N
            if (!tieneDocSolicitud) 
                throw new ApplicationException("Debe incluir los documentos obligatorios.");
        }
        public TipoPrestacionOT_MPE SeleccionarTipoPrestacionOT(decimal codTipoPrestacion)
        {
            return _prestacionOTBD.SeleccionarTipoPrestacionOT(codTipoPrestacion);
        }
    }
}
