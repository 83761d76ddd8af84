/*
 * Reads economic benefit records and their related state and information rows through an Entity
 * Framework context that each instance creates from the Motor given to its constructor and
 * releases in Dispose. Every query runs as LINQ against that context and returns entities, lists
 * of entities, or PagoPrestacionItem pairs that combine a benefit with its information row.
 * Seleccionar and SeleccionarRadicadoPrevio can run through a context the caller passes instead of
 * the owned one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Data;
using EVROLIN.HG.BD;
using EvbeLio.PE.Modelo;

namespace EvbeLio.PE.BD
{
    public partial class PrestacionEconomicaBD : BaseBD
    {
        /// <summary>
        /// Owned context; every method without a context parameter queries through it.
        /// </summary>
        Contexto.BDContextoPrestacionesEconomicas _contexto;

        public DbContextTransaction Transaction { get; set; }

        public PrestacionEconomicaBD(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
            _contexto = new Contexto.BDContextoPrestacionesEconomicas(this.Motor);
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the context only on an explicit Dispose, but clears the reference either
            // way, so later calls on this instance throw NullReferenceException.
            if (disposing)
            {
                _contexto.Dispose();
            }
            _contexto = null;
            base.Dispose(disposing);
        }


        public FendaNo.Modelo.PE.PrestacionEconomica_MPE Seleccionar(decimal codPrestacionEconomica, Contexto.BDContextoPrestacionesEconomicas contexto = null)
        {

            // A null argument falls back to the owned context.
            if (contexto == null)
                contexto = _contexto;

            // Returns null when no benefit has that code.
            return contexto.PrestacionEconomica_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).FirstOrDefault();

        }

        public List<FendaNo.Modelo.PE.PrestacionEconomica_MPE> SeleccionarXEmpleado(decimal codEmpleado, EvbeLio.PE.Modelo.EnumTipoEstadoPrestacion tipoEstadoPrestacion)
        {
            var lista = (from pe in _contexto.PrestacionEconomica_MPE
                         join ep in _contexto.EstadoPrestacion_MPE on pe.CODESTADOPRESTACION equals ep.CODESTADOPRESTACION
                         where pe.CODEMPLEADO == codEmpleado
                               && ((tipoEstadoPrestacion == EnumTipoEstadoPrestacion.Radiado && ep.ESESTADOFINAL != "S") ||
                                   (tipoEstadoPrestacion == EnumTipoEstadoPrestacion.Historico && ep.ESESTADOFINAL == "S") ||
                                   tipoEstadoPrestacion == EnumTipoEstadoPrestacion.Todos)
                         select pe).ToList();

            return lista;
        }

        public List<FendaNo.Modelo.PE.PrestacionEconomica_MPE> SeleccionarListaXCronograma(string codCronograma)
        {
            return _contexto.PrestacionEconomica_MPE.Where(x => x.CODCRONOGRAMA == codCronograma).ToList();

        }

        public EvbeLio.PE.Modelo.PrestacionInformacion_MPE SeleccionarPrestacionInformacion(decimal codPrestacionEconomica)
        {
            return _contexto.PrestacionInformacion_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).FirstOrDefault();
        }

        public List<FendaNo.Modelo.PE.PrestacionEconomica_MPE> SeleccionarLista(decimal codEmpleado)
        {
            return _contexto.PrestacionEconomica_MPE.Where(x => x.CODEMPLEADO == codEmpleado).ToList();

        }

        public List<EvbeLio.FM.Modelo.PagoPrestacionItem> SeleccionarPagoPrestacionLista(string codCronogramaTexto, List<decimal> listaEstados)
        {

            // The inner join keeps only benefits that have an information row; an empty
            // listaEstados matches nothing, so the result is empty.
            var lista = from pe in _contexto.PrestacionEconomica_MPE
                        join pi in _contexto.PrestacionInformacion_MPE on pe.CODPRESTACIONECONOMICA equals pi.CODPRESTACIONECONOMICA
                        where
                            pe.CODCRONOGRAMA == codCronogramaTexto
                            && listaEstados.Contains(pe.CODESTADOPRESTACION)
                        select new EvbeLio.FM.Modelo.PagoPrestacionItem { PrestacionEconomica_MPE = pe, PrestacionInformacion_MPE = pi };

            return lista.ToList();
        }

        public List<FendaNo.Modelo.PE.EstadoPrestacion_MPE> SeleccionarEstadoLista()
        {
            // Loads every state row with no filter.
            return _contexto.EstadoPrestacion_MPE.ToList();
        }

        public List<FendaNo.Modelo.PE.PrestacionEconomica_MPE> SeleccionarRadicadoPrevio(decimal codEmpleado, Contexto.BDContextoPrestacionesEconomicas contexto = null)
        {
            if (contexto == null)
                contexto = _contexto;

            // Keeps only benefits whose NUMERONURF is neither null nor empty; a value of only
            // spaces still counts as filled.
            return contexto.PrestacionEconomica_MPE.Where(x => x.CODEMPLEADO == codEmpleado && !string.IsNullOrEmpty(x.NUMERONURF)).ToList();

        }

    }
}
