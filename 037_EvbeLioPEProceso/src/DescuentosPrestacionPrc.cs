/*
 * Reads, adds and removes the discounts attached to an economic benefit, and builds the
 * garnishment and novelty lists shown for that benefit. Both Seleccionar overloads copy one row
 * from DescuentosPrestacionBD into the public properties and set Existe. Insertar relies on Existe
 * to reject a discount type that is already stored. The CargarDescuento* methods fill a
 * DescuentoPrestacionViewModel from local data when the UsaBDFOMAG setting is "S". When an entity
 * marked USARAPI has a connection, they also append lists fetched over HTTP. Every helper created
 * here receives the same motor, and Dispose releases only the data-access object.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using FendaNo.Modelo.PE;

namespace EvbeLio.PE.Proceso
{
    public class DescuentosPrestacionPrc : IDisposable
    {
        /// <summary>
        /// Kept so that each CargarDescuento* call can create, and then dispose, its own
        /// PrestacionEconomicaPrc on the same connection engine.
        /// </summary>
        private EVROLIN.HG.BD.Motor motor;
        private ClasesGeneralesPrc prcClasesGenerales;
        private DescuentosPrestacionBD bdDescuentosPrestacion;

        /// <summary>
        /// Set only by CargarDetalleDescuentos, so it stays null until that method runs or a caller
        /// assigns it.
        /// </summary>
        public DataView Descuentos { get; set; }

        //Atributos que se usan para validar la existencia de un descuento para una prestación
        public bool Existe { get; set; }
        /// <summary>
        /// These properties hold the last row read by a Seleccionar overload; a lookup that finds
        /// nothing changes only Existe, so the earlier values remain.
        /// </summary>
        public decimal CodPrestacionEconomica { get; set; }
        public decimal CodTipoDescuento { get; set; }

        public DateTime Fecha { get; set; }
        public string TipoValor { get; set; }
        public decimal Valor { get; set; }
        public decimal CodActoAdministrativo { get; set; }
        public string NumeroActoAdministrativo { get; set; }

        // Constructor de la clase

        public DescuentosPrestacionPrc(Motor motor)
        {
            this.motor = motor;
            prcClasesGenerales = new ClasesGeneralesPrc(motor);
            bdDescuentosPrestacion = new DescuentosPrestacionBD(motor);
        }

        //Métodos
        public void Seleccionar(decimal codPrestacionEconomica, decimal codTipoDescuento)
        {
            bdDescuentosPrestacion.Seleccionar(codPrestacionEconomica, codTipoDescuento, true);
            //Extrayendo la datasource del objeto bdDescuentosPrestacion
            DescuentosPrestacionDs.DescuentosPrestacion_TPEDataTable dt = (DescuentosPrestacionDs.DescuentosPrestacion_TPEDataTable)bdDescuentosPrestacion.DataSource;

            // Only exactly one row counts as a match; zero rows or several rows both leave Existe
            // false.
            if (dt.Rows.Count == 1)
            {
                DescuentosPrestacionDs.DescuentosPrestacion_TPERow dr = (DescuentosPrestacionDs.DescuentosPrestacion_TPERow)dt.Rows[0];

                CodPrestacionEconomica = dr.CodPrestacionEconomica;
                CodTipoDescuento = dr.CodTipoDescuento;
                Fecha = dr.Fecha;
                TipoValor = dr.TipoValor;
                Valor = dr.Valor;

                // Nullable columns are copied only when they hold a value, so a null column leaves
                // the property as it was before.
                if (!dr.IsCodActoAdministrativoNull()) CodActoAdministrativo = dr.CodActoAdministrativo;
                if (!dr.IsNumeroActoAdministrativoNull()) NumeroActoAdministrativo = dr.NumeroActoAdministrativo;

                Existe = true;
            }
            else
                Existe = false;
        }

        /// <summary>
        /// Looks up by benefit alone, so a discount of any type can match. When several rows come
        /// back only Rows[0] is read; for example, three rows give Existe true with the values of
        /// the first.
        /// </summary>
        public void Seleccionar(decimal codPrestacionEconomica)
        {
            bdDescuentosPrestacion.Seleccionar(codPrestacionEconomica, false);
            //Extrayendo la datasource del objeto bdDescuentosPrestacion
            DescuentosPrestacionDs.DescuentosPrestacion_TPEDataTable dt = (DescuentosPrestacionDs.DescuentosPrestacion_TPEDataTable)bdDescuentosPrestacion.DataSource;
            if (dt.Rows.Count != 0)
            {
                DescuentosPrestacionDs.DescuentosPrestacion_TPERow dr = (DescuentosPrestacionDs.DescuentosPrestacion_TPERow)dt.Rows[0];

                CodPrestacionEconomica = dr.CodPrestacionEconomica;
                CodTipoDescuento = dr.CodTipoDescuento;
                Fecha = dr.Fecha;
                TipoValor = dr.TipoValor;
                Valor = dr.Valor;

                if (!dr.IsCodActoAdministrativoNull()) CodActoAdministrativo = dr.CodActoAdministrativo;
                if (!dr.IsNumeroActoAdministrativoNull()) NumeroActoAdministrativo = dr.NumeroActoAdministrativo;

                Existe = true;
            }
            else
            {
                Existe = false;
            }
        }

        /// <summary>
        /// Checks the GestionarPrestacion permission first, then builds the local view model and
        /// merges the remote lists into it; CargarDescuentoEntidadOT runs the same steps without
        /// this check.
        /// </summary>
        public DescuentoPrestacionViewModel CargarDescuentoEntidad(decimal codPrestacionEconomica)
        {
            PrestacionEconomicaPrc.ValidarPermiso(motor, "GestionarPrestacion", "S");

            using (PrestacionEconomicaPrc prcPrestacionEconomica = new PrestacionEconomicaPrc(motor))
            {
                // Obtenemos el tipo de documento y número de documento de la prestación económica
                var prestacionEconomica = prcPrestacionEconomica.Seleccionar(codPrestacionEconomica);
                var prestacionInformacion = prcPrestacionEconomica.SeleccionarPrestacionInformacion(codPrestacionEconomica);

                // Validamos para saber si la integración con galbedex está activa
                var usaBDFOMAG = ConfigurationManager.AppSettings["UsaBDFOMAG"];
                // The setting decides whether local lists are loaded, and the same raw value is
                // forwarded unchanged in the remote request.
                var viewModel = CargarDescuento(codPrestacionEconomica, usaBDFOMAG);

                // Validamos si usa la api para saber si cargamos los datos de la entidad
                var listaEntidad = prcPrestacionEconomica.SeleccionarEntidadLista();
                // Only the first entity with USARAPI equal to "S" is consulted; with no such
                // entity, or no connection for it, the local view model is returned as it is.
                var entidad = listaEntidad.FirstOrDefault(x => x.USARAPI == "S");
                if (entidad != null)
                {
                    var conexionUsuario = prcPrestacionEconomica.SeleccionarConexion(entidad.CODCONEXION);
                    if (conexionUsuario != null)
                    {
                        string uri = ConfigurationManager.AppSettings["UriCargarDescuentoEntidad"];
                        CargarDescuentoEntidadRequest datosRemotos = new CargarDescuentoEntidadRequest
                        {
                            CodEmpleado = prestacionEconomica.CODEMPLEADO,
                            CodTipoDocumento = prestacionInformacion.CODTIPODOCUMENTO,
                            NumDocumento = prestacionInformacion.NUMDOCUMENTO,
                            UsaBDFOMAG = usaBDFOMAG
                        };

                        // The remote reply is read as another view model, and its two lists are
                        // appended after the local entries, so local items come first in each
                        // list.
                        var listaDatos = prcPrestacionEconomica.ClienteHttpPrestaciones<DescuentoPrestacionViewModel, CargarDescuentoEntidadRequest>(uri, datosRemotos, conexionUsuario);
                        viewModel.ListaEmbargos.AddRange(listaDatos.ListaEmbargos);
                        viewModel.ListaNovedades.AddRange(listaDatos.ListaNovedades);
                    }
                }

                return viewModel;
            }
        }

        public DescuentoPrestacionViewModel CargarDescuentoEntidadOT(decimal codPrestacionEconomica)
        {
            using (PrestacionEconomicaPrc prcPrestacionEconomica = new PrestacionEconomicaPrc(motor))
            {
                // Obtenemos el tipo de documento y número de documento de la prestación económica
                var prestacionEconomica = prcPrestacionEconomica.Seleccionar(codPrestacionEconomica);
                var prestacionInformacion = prcPrestacionEconomica.SeleccionarPrestacionInformacion(codPrestacionEconomica);

                // Validamos para saber si la integración con galbedex está activa
                var usaBDFOMAG = ConfigurationManager.AppSettings["UsaBDFOMAG"];
                var viewModel = CargarDescuento(codPrestacionEconomica, usaBDFOMAG);

                // Validamos si usa la api para saber si cargamos los datos de la entidad
                var listaEntidad = prcPrestacionEconomica.SeleccionarEntidadLista();
                var entidad = listaEntidad.FirstOrDefault(x => x.USARAPI == "S");
                if (entidad != null)
                {
                    var conexionUsuario = prcPrestacionEconomica.SeleccionarConexion(entidad.CODCONEXION);
                    if (conexionUsuario != null)
                    {
                        string uri = ConfigurationManager.AppSettings["UriCargarDescuentoEntidad"];
                        CargarDescuentoEntidadRequest datosRemotos = new CargarDescuentoEntidadRequest
                        {
                            CodEmpleado = prestacionEconomica.CODEMPLEADO,
                            CodTipoDocumento = prestacionInformacion.CODTIPODOCUMENTO,
                            NumDocumento = prestacionInformacion.NUMDOCUMENTO,
                            UsaBDFOMAG = usaBDFOMAG
                        };

                        var listaDatos = prcPrestacionEconomica.ClienteHttpPrestaciones<DescuentoPrestacionViewModel, CargarDescuentoEntidadRequest>(uri, datosRemotos, conexionUsuario);
                        viewModel.ListaEmbargos.AddRange(listaDatos.ListaEmbargos);
                        viewModel.ListaNovedades.AddRange(listaDatos.ListaNovedades);
                    }
                }

                return viewModel;
            }
        }

        /// <summary>
        /// Always sets CODPRESTACIONECONOMICA. The lists are looked up by the document type and
        /// number stored for the benefit, and only when usaBDFOMAG is exactly "S" (case-sensitive,
        /// so "s" skips them); otherwise they stay as the view model was constructed.
        /// </summary>
        public DescuentoPrestacionViewModel CargarDescuento(decimal codPrestacionEconomica, string usaBDFOMAG)
        {
            DescuentoPrestacionViewModel descuento = new DescuentoPrestacionViewModel();
            descuento.CODPRESTACIONECONOMICA = codPrestacionEconomica;

            using (PrestacionEconomicaPrc prcPrestacionEconomica = new PrestacionEconomicaPrc(motor))
            {
                // Obtenemos el tipo de documento y número de documento de la prestación económica
                var prestacionEconomica = prcPrestacionEconomica.Seleccionar(codPrestacionEconomica);
                var prestacionInformacion = prcPrestacionEconomica.SeleccionarPrestacionInformacion(codPrestacionEconomica);

                // Cargamos la lista de embargos
                if (usaBDFOMAG == "S")
                {
                    descuento.ListaEmbargos = prcPrestacionEconomica.CargarEmbargos(prestacionInformacion.CODTIPODOCUMENTO, prestacionInformacion.NUMDOCUMENTO);
                    descuento.ListaNovedades = prcPrestacionEconomica.CargarNovedades(prestacionInformacion.CODTIPODOCUMENTO, prestacionInformacion.NUMDOCUMENTO);
                }

                return descuento;
            }
        }

        /// <summary>
        /// Takes the document type and number directly instead of reading them from a benefit, and
        /// loads both lists without consulting any setting.
        /// </summary>
        public DescuentoPrestacionViewModel CargarDescuentoEmpleado(decimal codEmpleado, decimal codTipoDocumento, string numDocumento, string usaBDFOMAG)
        {
            DescuentoPrestacionViewModel descuento = new DescuentoPrestacionViewModel();

            using (PrestacionEconomicaPrc prcPrestacionEconomica = new PrestacionEconomicaPrc(motor))
            {
                // Cargamos la lista de embargos
                descuento.ListaEmbargos = prcPrestacionEconomica.CargarEmbargos(codTipoDocumento, numDocumento);
                descuento.ListaNovedades = prcPrestacionEconomica.CargarNovedades(codTipoDocumento, numDocumento);

                return descuento;
            }
        }


        /// <summary>
        /// Exposes the data layer's detail table through its DefaultView, so sorting or filtering
        /// Descuentos acts on that table's shared view.
        /// </summary>
        public void CargarDetalleDescuentos(decimal codPrestacionEconomica)
        {
            bdDescuentosPrestacion.CargarDetalleDescuentos(codPrestacionEconomica);
            Descuentos = bdDescuentosPrestacion.DataSourceDescuentos.DefaultView;
        }

        /// <summary>
        /// Calls Seleccionar first, which overwrites the public properties and Existe as a side
        /// effect. The two administrative-act texts are converted by ClasesGeneralesPrc before the
        /// insert.
        /// </summary>
        public void Insertar(decimal codPrestacionEconomica, decimal codTipoDescuento, DateTime fecha, string tipoValor
          , decimal valor, string actoAdministrativo, string numeroActoAdministrativo)
        {
            Seleccionar(codPrestacionEconomica, codTipoDescuento);

            if (Existe)
                throw new ApplicationException("Ya se agrego un descuento de este tipo.");

            bdDescuentosPrestacion.Insertar(codPrestacionEconomica, codTipoDescuento, fecha, tipoValor, valor
              , ClasesGeneralesPrc.TextADecimal(actoAdministrativo), ClasesGeneralesPrc.TextAString(numeroActoAdministrativo));
        }

        /// <summary>
        /// Deletes directly through the data layer; unlike Insertar, no lookup is made first.
        /// </summary>
        public void Eliminar(decimal codPrestacionEconomica, decimal codTipoDescuento)
        {
            bdDescuentosPrestacion.Eliminar(codPrestacionEconomica, codTipoDescuento);
        }

        public decimal ObtenerTotalDescuentos(decimal codPrestacionEconomica)
        {
            return bdDescuentosPrestacion.ObtenerTotalDescuentos(codPrestacionEconomica);
        }

        /// <summary>
        /// The data-access object is disposed only when the call comes from Dispose(), but the
        /// reference is cleared in both cases.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdDescuentosPrestacion.Dispose();
            }
            bdDescuentosPrestacion = null;
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
