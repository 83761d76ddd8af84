/*
 * Builds the severance-interest view of one employee and the data behind it. SeleccionarCesantias
 * is the main path: it checks the permission, reads the employee and the assigned record, derives
 * the period from that record's date, and then gathers payments, advances, employment links,
 * per-year values, FNA figures and embargos. Employment links come from two places. One is other
 * entities' databases, reached through per-connection Motor instances and nested instances of this
 * class. The other is an HTTP service. Both data helpers are created in the constructor over the
 * shared Motor and are released in Dispose.
 */
using Polly;
using Polly.Wrap;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.SS.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using EvbeLio.AH.BD;
using System.Security.Cryptography;
using System.Data;
using Certificado = EVROLIN.HG.BD.Certificado;
using Anticipo = FendaNo.Modelo.PE.Anticipo;

namespace EvbeLio.CL.Proceso
{
    public partial class InteresesCesantiasPrc : BasePrc
    {
        /// <summary>
        /// Data-access object bound to this instance's Motor. Every read and write in the class
        /// goes through it, and it is set to null after Dispose.
        /// </summary>
        private InteresesCesantiasBD _interesesCesantiasBD;
        private IntCesAsignarParam _intCesAsignarParam;
        private ProcesoEstadoPrc _procesoEstadoPrc;

        Dictionary<decimal, decimal> _acumuladoEmbargos;
        decimal _valorAcumuladoEmbargos;

        readonly decimal _metodoRedondeo = 3;
        readonly decimal _decRedondeo = 1;

        /// <summary>
        /// Both helpers share the Motor passed to the base class, so they work on the same database
        /// connection as the base class.
        /// </summary>
        public InteresesCesantiasPrc(Motor MotorBD) : base(MotorBD)
        {
            _interesesCesantiasBD = new InteresesCesantiasBD(Motor);
            _procesoEstadoPrc = new ProcesoEstadoPrc(Motor);
        }

        /// <summary>
        /// The helpers are disposed only when disposing is true, but the fields are nulled on both
        /// paths. Any call after Dispose therefore fails on a null helper, and base.Dispose runs
        /// last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _interesesCesantiasBD.Dispose();
                _procesoEstadoPrc.Dispose();
            }
            _interesesCesantiasBD = null;
            _procesoEstadoPrc = null;
            base.Dispose(disposing);
        }

        public AsignadoIntCesantias_MFM SeleccionarAsignado(decimal codEntidad, decimal codAsignado)
        {
            return _interesesCesantiasBD.SeleccionarAsignado(codEntidad, codAsignado);
        }

        public void InsertarAsignado(List<AsignadoIntCesantias_MFM> modelo)
        {
            _interesesCesantiasBD.InsertarAsignado(modelo);
        }

        /// <summary>
        /// Delete permission is checked before anything is read. A record in any state other than 1
        /// is rejected. A record that is not found (null) passes the check, and the delete call is
        /// still issued.
        /// </summary>
        public void EliminarAsignado(decimal codEntidad, decimal codAsignado)
        {
            ValidarPermiso(Motor, "SustaciarIntCesan", "D");
            var asignado = SeleccionarAsignado(codEntidad, codAsignado);
            if (asignado != null && asignado.CODESTADOASIGNADO != 1) throw new ApplicationException("Solo se puede eliminar un registro que se encuentra en estado asignado");
            _interesesCesantiasBD.EliminarAsignado(codEntidad, codAsignado);
        }

        /// <summary>
        /// Requires read permission. The steps run in a fixed order: payments come first because
        /// their distinct entity codes select the databases searched for employment links, and the
        /// assigned record's year selects the period.
        /// </summary>
        public ConsultarCesantiasViewModel SeleccionarCesantias(decimal codEntidad, decimal codAsignado, decimal codEmpleado)
        {

            ValidarPermiso(Motor, "SustaciarIntCesan", "S");
            
            // Both checks must come first: later steps call Convert.ToDecimal on NUMDOCUMENTO,
            // which throws on a non-numeric document.
            var empleado = _interesesCesantiasBD.SeleccionarEmpleado(codEmpleado);
            if (empleado == null) throw new ApplicationException(string.Format("No se encontró el empleado con código {0}", codEmpleado));
            if (!Validar.EsNumero(empleado.NUMDOCUMENTO)) throw new ApplicationException(string.Format("El numero de documento del funcionario {0} no es válido. Valo actual: {1}", codEmpleado, empleado.NUMDOCUMENTO));


            var modelo = new ConsultarCesantiasViewModel();

            modelo.CodEntidad = codEntidad;
            modelo.CodAsignado = codAsignado;
            modelo.CodEmpleado = empleado.CODEMPLEADO;
            modelo.Empleado = empleado.EMPLEADO;
            modelo.RegimenCesantias = _interesesCesantiasBD.ObtenerRegimenAsignado(codEntidad, codAsignado);

            // The record is expected to exist, since its fields are read without a null check. Its
            // FECHA drives both the period and the prescriptions lookup.
            var lsAsignadoIntCesantias_MFM = _interesesCesantiasBD.SeleccionarAsignado(codEntidad, codAsignado);

            modelo.Saldo = lsAsignadoIntCesantias_MFM.SALDO;
            modelo.SaldoFinal = lsAsignadoIntCesantias_MFM.SALDOFINAL;
            modelo.ValorInteres = lsAsignadoIntCesantias_MFM.VALORINTERES;
            modelo.ValorDescuentoEmbargo = lsAsignadoIntCesantias_MFM.VALORDESCUENTOEMBARGO;

            // A record dated 2023-12-31 gives the period 2023, which is used for advances,
            // per-year values and FNA interest.
            var periodo = lsAsignadoIntCesantias_MFM.FECHA.Year;
            modelo.Asignado = lsAsignadoIntCesantias_MFM;

            var pago2 = ObtenerPagoCesantiaEmpleados(new List<decimal>() { codEmpleado }, codEntidad);
            // Each entity appears once even when the employee has several payments there, so each
            // database is queried only once.
            var codEntidades = pago2.Select(x => x.CODENTIDAD).Distinct().ToList();
            var valoresC = ObtenerValoresCesantiasEmpleadosAPI(new List<decimal>() { codEmpleado }, codEntidad);

            modelo.Anticipos2 = CargarAnticipos2(codEmpleado, periodo);
            modelo.SaldoFNA = SaldoFNA(empleado.CODTIPODOCUMENTO, Convert.ToDecimal(empleado.NUMDOCUMENTO));

            modelo.Vinculacion = CargarVinculacionListaAPI(codEmpleado,codEntidades);


            var prescripciones = ObtenerPrescripcionesEntidades(codEmpleado, codEntidad, lsAsignadoIntCesantias_MFM.FECHA);

            // The per-year values are combined from everything loaded so far, which is why this
            // call comes after the prescriptions, links, payments and API values.
            modelo.ValoresCesantiasLista = _interesesCesantiasBD.SeleccionarValoresCesantiasLista(codEmpleado, periodo, prescripciones, modelo.Vinculacion, pago2, valoresC);


            var afiliacionFondo = _interesesCesantiasBD.ObtenerAfiliacionFondo(codEmpleado);

            // Both branches compute SaldoSumCesantias the same way; an affiliation record only
            // adds the two dates. If ValoresCesantiasLista is null, the sum stays null.
            if(afiliacionFondo != null)
            {
                modelo.FechaAfiliacionGalbedex = afiliacionFondo.FECHAAFILIACION;
                modelo.FechaCortePrestacion = afiliacionFondo.FECHACORTEPRESTACION;
                // The cut-off year falls back to the affiliation year. If both dates are null,
                // .Value throws InvalidOperationException.
                var añoCorte = afiliacionFondo.FECHACORTEPRESTACION?.Year ?? afiliacionFondo.FECHAAFILIACION.Value.Year;
                modelo.SaldoSumCesantias = modelo.ValoresCesantiasLista?.Sum(v => v.ValoresCesantias.VALORCESANTIAS);
            }else
                modelo.SaldoSumCesantias = modelo.ValoresCesantiasLista?.Sum(v => v.ValoresCesantias.VALORCESANTIAS);


            ValoresInteresesFNAVM fna = ObtenerInteresesFNA(empleado.CODTIPODOCUMENTO, Convert.ToDecimal(empleado.NUMDOCUMENTO), periodo, false);

            modelo.AnticiposFNA = fna.AnticiposFNA;
            modelo.ValoresReportadosFNA = fna.ValoresReportadosFNA;
            modelo.SaldoTotalFNA = fna.SaldoTotalFNA;
            modelo.ValoresFNA = fna.ListaValoresIntereses;

            var lsEntidad_MH = _interesesCesantiasBD.SeleccionarEntidadLista();
            var lsEntidad_MH_Api = lsEntidad_MH.Where(x => x.USARAPI == "S").ToList();

            #region Cargar Embargos

            // Embargos are looked up by the document number as text, not by employee code.
            modelo.EmbargosLista = _interesesCesantiasBD.ObtenerEmbargosXNumDocumento(empleado.NUMDOCUMENTO);
            #endregion
            return modelo;
        }

        /// <summary>
        /// Database results come first. Only the first entity marked USARAPI "S" is then queried
        /// over HTTP, at the URL from configuration. If that entity's connection is not found, the
        /// API step is skipped. The merged list is sorted by company entry date.
        /// </summary>
        public List<VinculacionIntCesantias> CargarVinculacionListaAPI(decimal codEmpleado, List<decimal> entidadesEmpleado)
        {
            var result = new List<VinculacionIntCesantias>();
            result = CargarVinculacionLista(codEmpleado,entidadesEmpleado);
            var lsEntidad_MH = _interesesCesantiasBD.SeleccionarEntidadLista();
            var lsConexion_MH = _interesesCesantiasBD.SeleccionarConexionLista();
            var entidad2 = lsEntidad_MH.FirstOrDefault(x => x.USARAPI == "S");
            if(entidad2 != null)
            {
                var conexion = SeleccionarConexion(entidad2.CODCONEXION);
                if(conexion != null)
                {
                    var url = Motor.LeerConfiguracion2EF("FMCES_CARGARVINCULACIONES", "");

                    CargarVinculacionListaRequest modelo = new CargarVinculacionListaRequest()
                    {
                        CodEmpleado = codEmpleado,
                        CodEntidad = entidad2.CODENTIDAD,
                        Entidad = entidad2.ENTIDAD,
                        ListaEntidades = entidadesEmpleado
                    };
                    var respuesta2 = ClienteHttpCesantias<List<VinculacionIntCesantias>, CargarVinculacionListaRequest>(url, modelo, conexion);
                    result.AddRange(respuesta2);
                }
            }

            return result.OrderBy(x => x.FechaIngresoEmpresa).ToList();
        }

        /// <summary>
        /// Entities are limited to those in entidadesEmpleado and are skipped when marked for the
        /// API, marked to be ignored, or lacking an active connection. Each remaining entity gets
        /// its own Motor, and a nested instance runs the three-argument overload against it.
        /// </summary>
        public List<VinculacionIntCesantias> CargarVinculacionLista(decimal codEmpleado, List<decimal> entidadesEmpleado)
        {
            
            var result = new List<VinculacionIntCesantias>();
            var lsEntidad_MH = _interesesCesantiasBD.SeleccionarEntidadLista();
            var lsConexion_MH = _interesesCesantiasBD.SeleccionarConexionLista();
            string pb = "CLAVE_PLACEHOLDER";
            // With an empty entidadesEmpleado list, no entity passes this filter and the method
            // returns an empty list.
            lsEntidad_MH = lsEntidad_MH.Where(x => entidadesEmpleado.Contains(x.CODENTIDAD)).ToList();
            foreach (var item in lsEntidad_MH.Where(x => x.USARAPI != "S" && x.IGNORARALCONSOLIDAR != "S"))
            {

                var conexion = lsConexion_MH.FirstOrDefault(x => x.CODCONEXION == item.CODCONEXION && x.ACTIVA == "S");
                // A missing or inactive connection silently drops that entity's links from the
                // result.
                if (conexion == null) continue;

                var usuario = conexion.USUARIOBD;
                // The stored database password is decrypted before it is placed in the certificate
                // that opens the entity's connection.
                var clave = SeguridadBD.Desencriptar(conexion.CLAVEBD, pb);
                var cadena = conexion.CADENACONEXION;
                int tipoBD = Convert.ToInt32(conexion.TIPOBD);
                int proveedorBD = Convert.ToInt32(conexion.PROVEEDORBD);

                Certificado certificado2 = new Certificado(usuario, clave, cadena, (EnumProveedorBD)proveedorBD, (EnumTipoBD)tipoBD, conexion.CODCONEXION, string.Empty, string.Empty, string.Empty, 1);
                certificado2.Usuario = "humano";
                var motor = new Motor(certificado2);
                // The using block disposes the nested instance, and with it that instance's
                // helpers, before the next entity is processed.
                using (var prc = new InteresesCesantiasPrc(motor))
                {
                    var result2 = prc.CargarVinculacionLista(codEmpleado, item.CODENTIDAD, item.ENTIDAD);
                    result.AddRange(result2);
                }
            }

            return result.OrderBy(x => x.FechaIngresoEmpresa).ToList();
        }

        /// <summary>
        /// Reads links from the database bound to this instance's Motor. The caller supplies the
        /// entity code and name to tag each row.
        /// </summary>
        public List<VinculacionIntCesantias> CargarVinculacionLista(decimal codEmpleado, decimal codEntidad, string entidad)
        {
            return _interesesCesantiasBD.CargarVinculacionLista(codEmpleado, codEntidad, entidad);
        }
        
        /// <summary>
        /// The concept codes and the advance type are fixed here. Changing either list changes
        /// which advances the query returns for the period.
        /// </summary>
        public List<Anticipo> CargarAnticipos2(decimal codEmpleado, decimal periodo)
        {
            var codConceptoLista = new List<decimal>() { 5, 7, 30, 31, 32, 33, 34 };
            var codTipoAnticipoLista = new List<decimal>() { 1 };
            return _interesesCesantiasBD.SeleccionarAnticipos(codEmpleado, codConceptoLista, codTipoAnticipoLista, periodo);
        }

        /// <summary>
        /// Groups payments into one line per paying entity and period. The total covers all
        /// payments of those entities, not only the listed lines.
        /// </summary>
        public PagoCesantia_M CargarPagosCesantias2(decimal codEmpleado)
        {


            var lista = SeleccionarPagoCesantiaLista(codEmpleado);

            var entidades = _interesesCesantiasBD.SeleccionarEntidadLista();

            var result = new PagoCesantia_M();
            result.PagoCesantiaLista = new List<PagoCesantiaItem_M>();
            result.PagoCesantiaLista2 = new List<PagoCesantia_MCL>();

            // With no payments, both lists come back empty but not null, and TotalCesantias keeps
            // its default value.
            if (lista == null || !lista.Any()) return result;

            result.PagoCesantiaLista2 = lista;

            var entidadesPagarCesantias = _interesesCesantiasBD.SeleccionarEntidadPagarCesantiasLista();
            // Only entities listed as paying severance are used. Payments from any other entity
            // are kept in PagoCesantiaLista2 but produce no line and count toward no total.
            foreach (var item in entidades.Where(x => entidadesPagarCesantias.Contains(x.CODENTIDAD)))
            {
                foreach (var periodo in lista.Where(x => x.CODENTIDAD == item.CODENTIDAD).Select(x => x.PERIODO).Distinct())
                {
                    // A period adds a line only when this entity's total for it is above zero; a
                    // null total also adds none. For example, payments of 100 and -100 in one
                    // period total 0, so no line is produced.
                    var suma = lista.Where(x => x.PERIODO == periodo && x.CODENTIDAD == item.CODENTIDAD)?.Sum(x => x.VALOR);
                    if (suma > 0)
                    {
                        result.PagoCesantiaLista.Add(new PagoCesantiaItem_M()
                        {
                            Periodo = periodo,
                            ValorCesantias = suma.GetValueOrDefault(),
                            Entidad = entidades.FirstOrDefault(x => x.CODENTIDAD == item.CODENTIDAD)?.ENTIDAD
                        });
                    }
                }
            }
            // Periods with non-positive totals still count here. For example, if 2022 totals 500
            // and 2023 totals -100, one line (500) is produced, and the total is 400.
            result.TotalCesantias = lista.Where(x => entidadesPagarCesantias.Contains(x.CODENTIDAD)).Sum(x => x.VALOR);

            return result;
        }
    }
}
