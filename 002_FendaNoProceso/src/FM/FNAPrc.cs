using Dapper;
using FendaNo.BD;
using FendaNo.BD.AH;
using FendaNo.BD.FM;
using FendaNo.BD.PE;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.PE;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.Proceso.FM
{
    /// <summary>
    /// Handles FNA records for the role SustanciarIntCesan. Every public method except
    /// LiquidarInteresesFNA checks that role before touching any data.
    /// </summary>
    public class FNAPrc : BasePrc
    {
        /// <summary>
        /// Instancia principal de la clase de acceso a datos para el manejo del FNA.
        /// </summary>
        private readonly FNABD _fnaBD;
        /// <summary>
        /// Instancia principal de la clase de acceso a datos para el manejo del usuario.
        /// </summary>
        private readonly UsuarioBD _usuarioBD;

        /// <summary>
        /// Constructor por defecto para la clase <see cref="FNAPrc"/>.
        /// </summary>
        /// <param name="motor">Instancioa del motor del sistema</param>
        public FNAPrc(Motor motor) : base(motor) {
            _fnaBD = new FNABD(motor);
            _usuarioBD = new UsuarioBD(motor);
        }

        /// <summary>
        /// Se carga el filtro.
        /// </summary>
        public async Task CargarFiltroAsync(FNAFiltroVM filtro)
        {
            // Se verifica que el usuario tenga el rol activo.
            var tieneRol = await _usuarioBD.TieneRol(Motor.Usuario, "SustanciarIntCesan");
            // The check runs before any query, so a caller without the role reads nothing and gets
            // an ApplicationException.
            if (!tieneRol)
                throw new ApplicationException("No tiene permiso para efectuar esta acción. Rol = SustanciarIntCesan");

            // Se carga el filtro
            filtro.FiltroLista = await _fnaBD.CargarFiltroAsync(filtro);
        }

        /// <summary>
        /// SE busca y retorno el FNA por el codigo.
        /// </summary>
        /// <param name="codFNA"></param>
        /// <returns></returns>
        public async Task<FNA_M> Editar(decimal codFNA)
        {
            // Se verifica que el usuario tenga el rol activo.
            var tieneRol = await _usuarioBD.TieneRol(Motor.Usuario, "SustanciarIntCesan");
            if (!tieneRol)
                throw new ApplicationException("No tiene permiso para efectuar esta acción. Rol = SustanciarIntCesan");


            var modelo = await _fnaBD.ObtenerRegistroFNA(codFNA);

            return modelo;
        }

        /// <summary>
        /// Guarda la edicion de un FNA
        /// </summary>
        /// <param name="modelo"></param>
        /// <returns></returns>
        public async Task GuardarEdicion(FNA_M modelo)
        {
            // Se verifica que el usuario tenga el rol activo.
            var tieneRol = await _usuarioBD.TieneRol(Motor.Usuario, "SustanciarIntCesan");
            if (!tieneRol)
                throw new ApplicationException("No tiene permiso para efectuar esta acción. Rol = SustanciarIntCesan");

            await _fnaBD.GuardarEdicion(modelo);
        }

        /// <summary>
        /// Guarda el registro de un FNA
        /// </summary>
        /// <param name="modelo"></param>
        /// <returns></returns>
        public async Task GuardarRegistro(FNA_M modelo)
        {
            // Se verifica que el usuario tenga el rol activo.
            var tieneRol = await _usuarioBD.TieneRol(Motor.Usuario, "SustanciarIntCesan");
            if (!tieneRol)
                throw new ApplicationException("No tiene permiso para efectuar esta acción. Rol = SustanciarIntCesan");

            await _fnaBD.GuardarRegistro(modelo);
        }


        /// <summary>
        /// Ofrece la información enlistada de los valores a reportar de cesantias canceladas y los valores de los intereses de cada uno de los ellos.
        /// </summary>
        /// <param name="numeroDocumento">Código del docente.</param>
        public async Task<ValoresInteresesFNAVM> LiquidarInteresesFNA(decimal numeroDocumento)
        {
            // The current year is read once, so the loop limit and the advances filter always use
            // the same year.
            var modelo = new
            {
                anioActual = DateTime.Now.Year,
                numeroDocumento
            };

            var prestacionesEconomicasPrc = new PrestacionEconomicaPrc(Motor);

            var valoresIntereses = new ValoresInteresesFNAVM();

            valoresIntereses.ListaValoresIntereses = new List<ValoresInteresesFNA_M>();

            // The existing detail is read first only to decide whether it must be deleted. It is
            // then rebuilt from the payments.
            var listaFnaDetalle = await prestacionesEconomicasPrc.SeleccionarRegistrosFNADet(modelo.numeroDocumento);

            var listaFnaPagos = await prestacionesEconomicasPrc.SeleccionarPagosCesantiasFNA(1, modelo.numeroDocumento);

            // The deletion happens even when no rows get inserted afterwards. With no usable
            // payments, the document is left without detail rows.
            if (listaFnaDetalle.Any())
                await prestacionesEconomicasPrc.EliminarFNADet(modelo.numeroDocumento);

            // The earliest period is the starting balance. LINQ sorts a null PERIODO first, so if
            // any payment lacks a period no yearly rows are produced.
            var valoresFNA = listaFnaPagos?.OrderBy(x => x.PERIODO).FirstOrDefault();

            var valorFNA = default(decimal);

            if (valoresFNA is not null && valoresFNA.PERIODO.HasValue)
            {
                var periodo = valoresFNA.PERIODO.Value;
                // The starting balance is the transfer minus that period's advances. For example,
                // 1,000,000 - 200,000 = 800,000.
                valorFNA = valoresFNA.VALORTRANSFERIDO ?? 0;

                if (valoresFNA.ANTICIPOSFNA.HasValue)
                    valorFNA -= valoresFNA.ANTICIPOSFNA.Value;

                var primerElemento = new ValoresInteresesFNA_M
                {
                    ValorFNA = valorFNA,
                    ValorInteres = 0,
                    Periodo = periodo,
                    AnticipoPeriodo = valoresFNA.ANTICIPOSFNA ?? 0,
                    PrestacionAnticipo = 0
                };
                valoresIntereses.ListaValoresIntereses.Add(primerElemento);

                // Adds one row per year after the first period, up to and including the current
                // year, unless the loop stops early.
                while (periodo < modelo.anioActual)
                {
                    periodo++;

                    var interesFNA = default(decimal);
                    var interesFNAAnterior = default(decimal);
                    var valoresAnticipoPeriodoAnterior = default(decimal);
                    decimal? prestacionesAnticipo = 0;

                    //busca los valores de valor de FNA y ANTICIPOS DEL PERIODO ANTERIOR
                    if (listaFnaPagos.Count > 1)
                    {
                        // periodo has already been incremented, so this matches the payment of the
                        // year whose row is being built.
                        var valoresFNAPrev = listaFnaPagos.Where(x => x.PERIODO.Value == (periodo)).FirstOrDefault();

                        // An advance is deducted only when CODESTADOFNA is 2. SALDO below is taken
                        // whatever the state.
                        if (valoresFNAPrev is not null && valoresFNAPrev.ANTICIPOSFNA is not null && valoresFNAPrev.CODESTADOFNA == 2)
                        {
                            valorFNA -= valoresFNAPrev.ANTICIPOSFNA!.Value;
                            valoresAnticipoPeriodoAnterior = valoresFNAPrev.ANTICIPOSFNA!.Value;
                            prestacionesAnticipo = valoresFNAPrev.CODPRESTACIONECONOMICA is null ? null : valoresFNAPrev.CODPRESTACIONECONOMICA!.Value;
                        }

                        if (valoresFNAPrev is not null && valoresFNAPrev.SALDO.HasValue)
                        {
                            interesFNAAnterior = valoresFNAPrev.SALDO!.Value;
                        }
                    }

                    // A negative balance gets one row with zero interest and ends the calculation.
                    // That negative value becomes SaldoTotalFNA.
                    if (valorFNA < 0)
                    {
                        var dataSegundoElemento = new ValoresInteresesFNA_M
                        {
                            ValorFNA = valorFNA,
                            ValorInteres = 0,
                            Periodo = periodo,
                            AnticipoPeriodo = valoresAnticipoPeriodoAnterior,
                            PrestacionAnticipo = prestacionesAnticipo
                        };
                        valoresIntereses.ListaValoresIntereses.Add(dataSegundoElemento);
                        break;
                    }

                    // A zero balance ends the loop without adding a row.
                    if (valorFNA != 0)
                    {
                        // Interest is 12% of the balance before SALDO is added. For example,
                        // 800,000 gives 96,000; with SALDO 50,000 the row value is 946,000, and
                        // that amount is carried to the next year.
                        interesFNA = valorFNA * (decimal).12;
                        valorFNA += interesFNAAnterior;

                        var valoresIntereses1 = new ValoresInteresesFNA_M
                        {
                            ValorFNA = valorFNA + interesFNA,
                            ValorInteres = interesFNA,
                            Periodo = periodo,
                            AnticipoPeriodo = valoresAnticipoPeriodoAnterior,
                            PrestacionAnticipo = prestacionesAnticipo
                        };
                        valoresIntereses.ListaValoresIntereses.Add(valoresIntereses1);

                        valorFNA += interesFNA;
                    }
                    else
                    {
                        break;
                    }

                }


            }

            // These totals cover every payment, not just the first period. Sum skips null values
            // and the result is null when there is no payment list.
            valoresIntereses.ValoresReportadosFNA = listaFnaPagos?.Sum(x => x.VALORTRANSFERIDO);
            // Advances without a period are included; advances for years after the current one are
            // excluded.
            valoresIntereses.AnticiposFNA = listaFnaPagos?.Where(x => !x.PERIODO.HasValue || x.PERIODO.Value <= (decimal)modelo.anioActual).Sum(x => x.ANTICIPOSFNA);
            valoresIntereses.SaldoTotalFNA = valorFNA;
            if (valoresIntereses.ListaValoresIntereses.Any())
            {
                var listaFnaDet = valoresIntereses.ListaValoresIntereses.Select(l => new FNADet_MCL
                {
                    NUMERODOCUMENTO = modelo.numeroDocumento,
                    PERIODO = l.Periodo,
                    VALOR = l.ValorFNA,
                    VALORINTERES = l.ValorInteres,
                    ANTICIPOS = l.AnticipoPeriodo,
                    CODPRESTACIONECONOMICA = l.PrestacionAnticipo

                }).ToList();

                // Stores one detail row per computed row, including the first period with zero
                // interest.
                await prestacionesEconomicasPrc.InsertarFNADet(listaFnaDet, modelo.numeroDocumento);

            }

            return valoresIntereses;
        }
    }
}
