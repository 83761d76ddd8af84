/*
 * Reads payment and withdrawal data for a parent contributor from the ConexionFOVIS connection
 * through Dapper. Each SQL text is built with Construir or GenerarConsulta from a
 * ConsultasGenerales template and a list of FiltroRegistro values, and that same list is passed as
 * the query parameters. One method gathers a withdrawal cause and a computed total for a novelty
 * and merges them into the first payment-detail row. The other walks a chain of lookups on a
 * beneficiary's last payroll, payment method, withdrawal date and applied benefits, with each step
 * gated on the one before. Both methods await their queries one after another on the same
 * connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Dapper;
using FendaNo.Comun;
using FendaNo.Modelo.FM;

namespace FendaNo.BD.FM
{
    public partial class PadreCotizanteBD : BaseBD
    {
        #region metodos
        /// <summary>
        /// Returns null when the detail query finds no row. Otherwise the row carries the total
        /// from the novelty balance query and the withdrawal cause name. The total stays 0 when its
        /// lookup is skipped, and the cause stays an empty string when its lookup is skipped.
        /// </summary>
        public async Task<PadreCotizantePagoMensualDetalle> ObtenerAccionDetallePagoNovedad(decimal codNovedad,string numeroDocumento, decimal consecutivo)
        {

            // One filter list, keyed by novelty code, document number and consecutive, feeds the
            // withdrawal, affiliate-beneficiary and payment-detail queries, so changing it changes
            // all of them.
            List<FiltroRegistro> filtrosPreliminarRetiro = new List<FiltroRegistro>();

            filtrosPreliminarRetiro.Add(new FiltroRegistro(PadreCotizanteConstantes.CodRegistro, codNovedad));
            filtrosPreliminarRetiro.Add(new FiltroRegistro(PadreCotizanteConstantes.NUMERODOCUMENTOPRELIMINARRETIRO, numeroDocumento));
            filtrosPreliminarRetiro.Add(new FiltroRegistro(PadreCotizanteConstantes.CONSECUTIVOPRELIMINARRETIRO, consecutivo));

            var queryPrelRetiro = Construir(ConsultasGenerales.ObtenerPreliminarRetiro, filtrosPreliminarRetiro);
            var queryAfiliadoBeneficiarioGrupo8 = Construir(ConsultasGenerales.ObtenerAfiliadoBeneficiario, filtrosPreliminarRetiro);
            var queryAfiliadoGrupo8 = Construir(ConsultasGenerales.ConsultaAfiliado, filtrosPreliminarRetiro);
            var queryBeneficiarioGrupo8 = Construir(ConsultasGenerales.ConsultaBeneficiario, filtrosPreliminarRetiro);

            // With no matching withdrawal, prelimRetiro is null and the cause lookup below is
            // skipped.
            var prelimRetiro = await ConexionFOVIS.QueryFirstOrDefaultAsync<PreliminarRetiro_MFM>(queryPrelRetiro, filtrosPreliminarRetiro);

            var afiliadoBeneficiarioGrupo8 = await ConexionFOVIS.QueryFirstOrDefaultAsync<Afiliado_MFM>(queryAfiliadoBeneficiarioGrupo8, filtrosPreliminarRetiro);

            var afiliadoGrupo8 = await ConexionFOVIS.QueryFirstOrDefaultAsync<Afiliado_MFM>(queryAfiliadoGrupo8, filtrosPreliminarRetiro);

            var beneficiarioGrupo8 = await ConexionFOVIS.QueryFirstOrDefaultAsync<Afiliado_MFM>(queryBeneficiarioGrupo8, filtrosPreliminarRetiro);

            decimal valorTotalAPagar = 0.0M;
            string causalSalida = ""; List<FiltroRegistro> filtrosBenef = new List<FiltroRegistro>();
            List<FiltroRegistro> filtrosNovedad = new List<FiltroRegistro>();
            List<FiltroRegistro> filtrosConceptoReliquidacion = new List<FiltroRegistro>();

            // The null-conditional covers both a missing withdrawal row and a row with no cause
            // id.
            if (prelimRetiro?.IdCausalRetiro != null)
            {
                filtrosBenef.Add(new FiltroRegistro(PadreCotizanteConstantes.idCausalRetiroBeneficiario, prelimRetiro.IdCausalRetiro));


                var consultaCausalRetiro = GenerarConsulta(ConsultasGenerales.ObtenerCausalRetiroBeneficiario, filtrosBenef);

                var causalRetiro = await ConexionFOVIS.QueryAsync<MotivoRetiroBeneficiario_MFM>(consultaCausalRetiro, filtrosBenef);

                // Only the first cause name is kept. An empty result gives null rather than the
                // empty-string default.
                causalSalida = causalRetiro.Select(i => i.NombreMotivo).FirstOrDefault();
            }
         

            // The total to pay depends only on the affiliate found by the combined
            // affiliate-beneficiary query plus the local entity code; without that affiliate it
            // remains 0.0.
            if (afiliadoBeneficiarioGrupo8 != null)
            {
                filtrosNovedad.Add(new FiltroRegistro(PadreCotizanteConstantes.CodAfiliado, afiliadoBeneficiarioGrupo8.CodAfiliado));
                filtrosNovedad.Add(new FiltroRegistro(PadreCotizanteConstantes.CodEntidad, CatalogoServicios.ObtenerCodigoEntidadLocal()));

                var queryValoresNovedad = GenerarConsulta(ConsultasGenerales.ObtenerSaldosNovedadValoresCalculados, filtrosNovedad);

                // Dapper yields default(decimal), that is 0, when the balance query returns no
                // row.
                valorTotalAPagar = await ConexionFOVIS.QueryFirstOrDefaultAsync<decimal>(queryValoresNovedad, filtrosNovedad);

            }

                // The detail query runs whatever the earlier lookups returned, using the original
                // novelty filters.
                var consultaNomina = GenerarConsulta(ConsultasGenerales.ObtenerDetallePagoVariacionMensualPadreCotizante, filtrosPreliminarRetiro);


            var listadoPadre = await ConexionFOVIS.QueryAsync<PadreCotizantePagoMensualDetalle>(consultaNomina, filtrosPreliminarRetiro);

            PadreCotizantePagoMensualDetalle pagoDetalle = listadoPadre.FirstOrDefault();

            // Checked after all other queries have run, so those lookups happen even when no
            // detail row exists.
            if (pagoDetalle == null)
            {
                return null;
            }

            // Overwrites any value the detail query mapped into these two properties.
            pagoDetalle.ValorTotalPagar = valorTotalAPagar;
            pagoDetalle.CausalRetiro = causalSalida;
            return pagoDetalle;
        }

        /// <summary>
        /// Runs a chain of lookups for a beneficiary, each only when the previous step found data
        /// or passed its test. The steps are: last payroll record, a novelty date not before that
        /// payroll date, a payment method with a return-withdrawal novelty type, a withdrawal date
        /// on or after the payment method's change date, and then the payroll entity and its
        /// benefits. The method returns no value and assigns nothing to its arguments.
        /// </summary>
        public async Task DatosRelacionadosBeneficiario(Afiliado_MFM afiliado, Novedad_MFM novedad, decimal codEntidad)
        {
            if (afiliado != null)
            {

                List<FiltroRegistro> filtrosNominaBeneficiarioHistorico = new List<FiltroRegistro>();

                filtrosNominaBeneficiarioHistorico.Add(new FiltroRegistro(PadreCotizanteConstantes.CodAfiliado, afiliado.CodAfiliado));

                // The month and day filters both take the same last-paid date; a missing date
                // becomes DateTime.MinValue through GetValueOrDefault.
                filtrosNominaBeneficiarioHistorico.Add(new FiltroRegistro(PadreCotizanteConstantes.FECHAPAGOMES, afiliado.FechaUltimoValorPagado.GetValueOrDefault()));
                filtrosNominaBeneficiarioHistorico.Add(new FiltroRegistro(PadreCotizanteConstantes.FECHAPAGODIA, afiliado.FechaUltimoValorPagado.GetValueOrDefault()));

                var consultaNominaHistorica = Construir(ConsultasGenerales.ObtenerUltimoPagoAfiliado, filtrosNominaBeneficiarioHistorico);

                var nominaBeneficiarioHistorica = await ConexionFOVIS.QueryFirstOrDefaultAsync<RegistroNomina_MFM>(consultaNominaHistorica, filtrosNominaBeneficiarioHistorico);

                if (nominaBeneficiarioHistorica != null)
                {
                    if (novedad != null)
                    {
                        // A missing application date becomes DateTime.MinValue, which fails this
                        // test against any later payroll date, so such a novelty ends the chain
                        // here.
                        if (novedad.FechaAplicaNovedad.GetValueOrDefault() >= nominaBeneficiarioHistorica.Fecha)
                        {

                            List<FiltroRegistro> filtrosFormaPagoNovedad = new List<FiltroRegistro>();

                            // The payment-method lookup uses the local entity code, while the
                            // withdrawal lookup below uses the novelty's own entity and the
                            // payroll catalog uses the codEntidad argument.
                            var entidadActual = CatalogoServicios.ObtenerCodigoEntidadLocal();

                            filtrosFormaPagoNovedad.Add(new FiltroRegistro(PadreCotizanteConstantes.codEntidadFp, entidadActual));
                            filtrosFormaPagoNovedad.Add(new FiltroRegistro(PadreCotizanteConstantes.numeroDocumento, afiliado.NumeroDocumento));
                            filtrosFormaPagoNovedad.Add(new FiltroRegistro(PadreCotizanteConstantes.tipoDocumento, afiliado.Idtipodocumentoafiliado));
                            filtrosFormaPagoNovedad.Add(new FiltroRegistro(PadreCotizanteConstantes.codAfiliado, afiliado.CodAfiliado));

                            var consultaFormapagoNovedad = Construir(ConsultasGenerales.ObtenerDatosFormapago, filtrosFormaPagoNovedad);

                            var formaPagoNovedades = await ConexionFOVIS.QueryAsync<FormaPago_MFM>(consultaFormapagoNovedad, filtrosFormaPagoNovedad);

                            // Only the first payment method is used, and its FechaModificacion is
                            // the cutoff for the withdrawal date check.
                            var formaPagoNovedad = formaPagoNovedades.FirstOrDefault();

                            // The withdrawal branch runs only for novelties of the
                            // return-withdrawal registration type.
                            if (formaPagoNovedad != null && novedad.IdTipoRegistro == PadreCotizanteConstantes.TipoRegisNovedDevolucionRetiro)
                            {
                              

                                List<FiltroRegistro> filtroRetiro = new List<FiltroRegistro>();

                                filtroRetiro.Add(new FiltroRegistro(PadreCotizanteConstantes.ENTIDADRETIRO, novedad.CodEntidad));
                                // The withdrawal is looked up by the parent's document number
                                // taken from the novelty, not by the beneficiary's document.
                                filtroRetiro.Add(new FiltroRegistro(PadreCotizanteConstantes.NUMERODOCUMENTORETIRO, novedad.NumeroDocumentoPadre));

                                var consultaDatosRetiro = Construir(ConsultasGenerales.ObtenerDatosRetiro, filtroRetiro);

                                var afiliadoRetiro = await ConexionFOVIS.QueryFirstOrDefaultAsync<FOVIS_MFM>(consultaDatosRetiro, filtroRetiro);

                                var fechaRetiro = afiliadoRetiro?.FechaRetiroAfiliado;

                                if (fechaRetiro != null)
                                {
                                    // Only the date parts are compared, so a withdrawal at 08:00
                                    // and a payment-method change at 17:00 on the same day still
                                    // pass.
                                    if (fechaRetiro.Value.Date >= formaPagoNovedad.FechaModificacion.Date)
                                    {
                                        List<FiltroRegistro> filtrosEntidadNomina = new List<FiltroRegistro>();

                                        filtrosEntidadNomina.Add(new FiltroRegistro(PadreCotizanteConstantes.CodEntidad, codEntidad));

                                        var consultaEntidadNomina = Construir(ConsultasGenerales.ObtenerCatalago, filtrosEntidadNomina);

                                        var entidadNomina = await ConexionFOVIS.QueryFirstOrDefaultAsync<Catalogo_MFM>(consultaEntidadNomina, filtrosEntidadNomina);

                                        List<FiltroRegistro> filtrosBeneficio = new List<FiltroRegistro>();

                                        // The catalog's internal code is sent as the last-payroll
                                        // filter, together with the withdrawal date and the
                                        // affiliate code.
                                        filtrosBeneficio.Add(new FiltroRegistro(PadreCotizanteConstantes.UltimaNomina, entidadNomina.CodigoInterno));
                                        filtrosBeneficio.Add(new FiltroRegistro(PadreCotizanteConstantes.FECHARETIROAFILIADO, fechaRetiro));
                                        filtrosBeneficio.Add(new FiltroRegistro(PadreCotizanteConstantes.CodAfiliado, afiliado.CodAfiliado));

                                        var consultaBeneficio = Construir(ConsultasGenerales.ObtenerDatosNominaBeneficio, filtrosBeneficio);

                                        var beneficios = await ConexionFOVIS.QueryAsync<ProcesoAplicaBeneficio_MFM>(consultaBeneficio, filtrosBeneficio);

                                        // Keeps only the benefits whose code is one of the two
                                        // listed values.
                                        var filtrado = beneficios.Where(i => i.CodBeneficio == "PSAPCONYUG" || i.CodBeneficio == "PSAOTROSTIT");
                                        if(filtrado != null)
                                        {
                                            return;
                                        }



                                    }
                                }

                            }
                        }
                    }
                }

            }

        }

        #endregion
    }
}
