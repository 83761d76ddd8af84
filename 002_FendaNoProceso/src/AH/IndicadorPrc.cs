/*
 * Turns precomputed indicator rows into per-state counts for display. Each indicator is read by
 * number, 1 for prestaciones and 2 for novedades. Its DATOS JSON is parsed into a list of
 * Id/Can/CanReg entries, which are joined with the matching state catalog to attach each state's
 * description. ObtenerIndicadoresAsync runs both lookups one after the other and packs them into
 * one model.
 */
using FendaNo.BD;
using FendaNo.BD.AH;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.FM;
using FendaNo.Proceso.PE;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.Proceso.AH
{
    public class IndicadorPrc : BasePrc
    {
        private readonly IndicadorBD _indicadorBD;

        public IndicadorPrc(Motor motor) : base(motor)
        {
            _indicadorBD = new IndicadorBD(motor);
        }

        #region General

        public async Task<Indicadores_M> ObtenerIndicadoresAsync()
        {
            Indicadores_M modelo = new Indicadores_M();
            modelo.PrestacionXEstado = await ObtenerPrestacionXEstadoAsync();
            modelo.NovedadXEstado = await ObtenerNovedadXEstadoAsync();
            return modelo;
        }

        #endregion

        #region Prestacion

        /// <summary>
        /// Returns an empty list when indicator 1 is missing, its DATOS is blank, or the JSON holds
        /// no entries; the state catalog is only loaded when there is something to join.
        /// </summary>
        public async Task<List<PrestacionXEstado_M>> ObtenerPrestacionXEstadoAsync()
        {
            Indicador_MFM indicadorPrestacion = await _indicadorBD.SeleccionarIndicador(1);
            if (indicadorPrestacion != null && !string.IsNullOrWhiteSpace(indicadorPrestacion.DATOS))
            {
                var indicadorLista = JsonConvert.DeserializeObject<List<IndicadorSimple_M>>(indicadorPrestacion.DATOS);

                if (indicadorLista != null && indicadorLista.Count > 0)
                {
                    PEListaPrc listaPrc = new PEListaPrc(Motor);
                    var estadoPrestacionLista = await listaPrc.ObtenerListaAsync<EstadoPrestacion_MPE>();

                    // An inner join: an entry whose Id has no matching CODESTADOPRESTACION is
                    // dropped, and a state code listed twice in the catalog yields two rows. For
                    // example, DATOS [{"Id":3,"Can":10,"CanReg":4}] with state 3 in the catalog
                    // gives one row with Cantidad 10 and CantidadRegistros 4.
                    var query = indicadorLista.Join(estadoPrestacionLista,
                        jl => jl.Id,
                        ep => ep.CODESTADOPRESTACION,
                        (jl, ep) => new PrestacionXEstado_M
                        {
                            CodEstadoPrestacion = jl.Id,
                            EstadoPrestacion = ep.ESTADOPRESTACION,
                            Cantidad = jl.Can,
                            CantidadRegistros = jl.CanReg,
                        });

                    return query.ToList();
                }
            }

            return new List<PrestacionXEstado_M>();
        }

        #endregion

        #region Novedad

        public async Task<List<NovedadXEstado_M>> ObtenerNovedadXEstadoAsync()
        {
            Indicador_MFM indicadorNovedad = await _indicadorBD.SeleccionarIndicador(2);
            if (indicadorNovedad != null && !string.IsNullOrWhiteSpace(indicadorNovedad.DATOS))
            {
                var indicadorLista = JsonConvert.DeserializeObject<List<IndicadorSimple_M>>(indicadorNovedad.DATOS);

                if (indicadorLista != null && indicadorLista.Count > 0)
                {
                    FMListaPrc listaPrc = new FMListaPrc(Motor);
                    var estadoNovedadLista = await listaPrc.ObtenerListaAsync<EstadoNovedad_MFM>();

                    // Same inner join as for prestaciones, against the EstadoNovedad catalog from
                    // FMListaPrc; Ids with no catalog entry are left out of the result.
                    var query = indicadorLista.Join(estadoNovedadLista,
                        jl => jl.Id,
                        ep => ep.CODESTADONOVEDAD,
                        (jl, ep) => new NovedadXEstado_M
                        {
                            CodEstadoNovedad = jl.Id,
                            EstadoNovedad = ep.ESTADONOVEDAD,
                            Cantidad = jl.Can,
                            CantidadRegistros = jl.CanReg,
                        });

                    return query.ToList();
                }
            }

            return new List<NovedadXEstado_M>();
        }

        #endregion
    }
}
