using FendaNo.BD;
using FendaNo.BD.PE.TO;
using FendaNo.BD.HG.TO;
using FendaNo.Comun.HG.TO;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.PE.TO;
using FendaNo.Modelo.Particular.FM;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ciudad_MH = FendaNo.Modelo.PE.Ciudad_MH;

namespace FendaNo.Proceso.PE.TO
{
    /// <summary>
    /// Clase Generales de la propiedad ClasesGeneralesPro
    /// </summary>
    public class ClasesGeneralesPrc : BasePrc
    {
        //MPE - EVALUACION   
        private readonly ListasBD_TO _listasBD;
        private readonly ClasesGeneralesBD_TO _clasesGeneralesBD;

        /// <summary>
        /// Constructor para inicializar un objeto del tipo ClasesGeneralesPro
        /// </summary>
        /// <param name="motor"></param>
        public ClasesGeneralesPrc(Motor motor) : base(motor)
        {
            // Both data accessors share the same motor, so list queries and code validations run
            // against the same context this process was built with.
            _listasBD = new ListasBD_TO(motor);
            _clasesGeneralesBD = new ClasesGeneralesBD_TO(motor);
        }

        /// <summary>
        /// Método que carga la lista de tipo auxilios 
        /// </summary>
        public async Task<IEnumerable<TipoPrestacionAuxilio_MPE>> CargarListaTipoPrestacionAuxilios(decimal codTipoPrestacion = -1, string filtroUsuarioExterno = "")
        {
            var lst = await _listasBD.ObtenerListaPEPrestacionAsync<TipoPrestacionAuxilio_MPE>();

            // -1 is the sentinel for "no parent given": it returns the top-level benefit types,
            // whose parent code is null, instead of the children of one type.
            if (!codTipoPrestacion.Equals(-1))
            {
                lst = lst.Where(q => q.CODTIPOPRESTACIONPADRE == codTipoPrestacion);
            }
            else
            {
                lst = lst.Where(q => q.CODTIPOPRESTACIONPADRE == null);
            }

            // Results come back ascending by benefit type code. ToList then runs the query once,
            // so callers iterating more than once don't re-evaluate it.
            lst = lst.OrderBy(o => o.CODTIPOPRESTACION);                                              

            return lst.ToList();
        }

        /// <summary>
        /// Método que carga la lista de Tipo de Tramite 
        /// </summary>
        public async Task<IEnumerable<TipoTramiteAuxilio_MPE>> CargarListaTipoTramiteAux()
        {
            var lst = await _listasBD.ObtenerListaPEPrestacionAsync<TipoTramiteAuxilio_MPE>();                                       

            return lst;
        }

        /// <summary>
        /// Método que carga la lista de motivos de acceso
        /// </summary>
        public List<MotivoAcceso_MH> CargarListaMotivoAcceso()
        {
            var lst = _listasBD.CargarListaMotivoAcceso();

            return lst;
        }

        /// <summary>
        /// Método que carga la lista de Tipo de documento
        /// </summary>
        public async Task<IEnumerable<TipoDocumento_MPP>> CargarListaTipoDocumento(string tipoValidoLista)
        {
            var lst = await _listasBD.ObtenerListaPEPrestacionAsync<TipoDocumento_MPP>();

            // tipoValidoLista holds the valid codes separated by commas; an empty list leaves every type.
            var tiposValidos = (tipoValidoLista ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries).Select(decimal.Parse).ToList();
            if (tiposValidos.Any())
                lst = lst.Where(q => tiposValidos.Contains(q.CODTIPODOCUMENTO));
            lst = lst.OrderBy(o => o.CODTIPODOCUMENTO);
            return lst;
        }

        /// <summary>
        /// Método que carga la lista de tipo de persona 
        /// </summary>
        public async Task<IEnumerable<TipoPersonaAuxilio_MPE>> CargarListaTipoPersona()
        {
            var lst = await _listasBD.ObtenerListaPEPrestacionAsync<TipoPersonaAuxilio_MPE>();

            // Orden de lista
            lst = lst.OrderBy(o => o.CODTIPOPERSONA);
            return lst;
        }

        /// <summary>
        /// Método que carga la lista de tipo de Parentesco
        /// </summary>
        public async Task<IEnumerable<Parentesco_MPP>> CargarListaTipoParentesco()
        {
            var lst = await _listasBD.ObtenerListaPEPrestacionAsync<Parentesco_MPP>();
            return lst;
        }

        /// <summary>
        /// Método que carga la lista de Banco 
        /// </summary>
        public async Task<IEnumerable<Banco_MFM>> CargarListaBanco(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            var lst = await _listasBD.ObtenerListaFMListaAsync<Banco_MFM>();
            return lst;
        }

        /// <summary>
        /// Método que carga la lista de tipo de Motivo Invalidez 
        /// </summary>
        public async Task<IEnumerable<MotivoInvalidez_MPE>> CargarListaMotivoInvalidez()
        {
            var lst = await _listasBD.ObtenerListaPEPrestacionAsync<MotivoInvalidez_MPE>();
            return lst;
        }

        /// <summary>
        /// Método que carga la lista de tipo de Cuenta
        /// </summary>
        public async Task<IEnumerable<CuentaTipo_MPP>> CargarListaTipoCuenta()
        {
            var lst = await _listasBD.ObtenerListaPEPrestacionAsync<CuentaTipo_MPP>();
            return lst;
        }

        /// <summary>
        /// Método que carga la lista de tipo de Causa de Fallecimiento
        /// </summary>
        public async Task<IEnumerable<CausaFallecimientoAuxilio_MPE>> CargarListaCausaFallecimiento()
        {
            var lst = await _listasBD.ObtenerListaPEPrestacionAsync<CausaFallecimientoAuxilio_MPE>();
            return lst;
        }

        /// <summary>
        /// Método que carga la lista de tipo pensiones reconocidas.
        /// </summary>
        public async Task<IEnumerable<PensionReconocida_VPE>> CargarListaPensionesReconocidas(string codEmpleado = "")
        {
            var lst = await _listasBD.ObtenerListaPEPrestacionAsync<PensionReconocida_VPE>();

            // Contains matches substrings of the employee code's text, so "12" also matches 120
            // and 312. A null, empty or blank filter keeps every row.
            if (!string.IsNullOrWhiteSpace(codEmpleado))
                lst = lst.Where(q => q.CODEMPLEADO.ToString().Contains(codEmpleado));

            lst = lst.OrderBy(o => o.CODIGO);

            return lst;
        }

            /// <summary>
            /// Método que carga la lista de tipo pago.
            /// </summary>
        public async Task<IEnumerable<TipoPagoAuxilio_MPE>> CargarListaTipoPago()
        {
            var lst = await _listasBD.ObtenerListaPEPrestacionAsync<TipoPagoAuxilio_MPE>();

            // Orden de lista
            lst = lst.OrderBy(o => o.CODTIPOPAGO);
            return lst;
        }

        /// <summary>
        /// Método que carga la lista de tipo de Parentesco
        /// </summary>
        public async Task<IEnumerable<Parentesco_MPP>> CargarListaTipoParentescoFiltro(string tipoValidoLista, bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            var lst = await _listasBD.ObtenerListaPEPrestacionAsync<Parentesco_MPP>();

            // A null filter becomes an empty string, and Contains("") is true for every code, so
            // the whole kinship list is returned. Matching is by substring, so "1" also keeps 10,
            // 21 and similar codes.
            lst = lst.Where(q => q.CODPARENTESCO.ToString().Contains(tipoValidoLista ?? string.Empty));
            return lst;
        }

        /// <summary>
        /// Método que carga la lista de motivo desistimiento.
        /// </summary>
        public async Task<IEnumerable<MotivoDesistimiento_MPE>> CargarListaMotivoDesistimiento()
        {
            var lst = await _listasBD.ObtenerListaPEPrestacionAsync<MotivoDesistimiento_MPE>();

            // Code 99 is always left out of the withdrawal reasons offered.
            lst = lst.Where(q => q.CODMOTIVODESISTIMIENTO != 99);
            return lst;
        }

        // MPE - SOLICITUD PRESTACION

        /// <summary>
        /// Métod que carga la lista de Tipo de Prestacion y define listado a que muestrar al usuario responde
        /// </summary>
        public async Task<IEnumerable<TipoPrestacion_MPE>> CargarListaTipoPrestacionSolicitud(decimal codTipoPrestacionPadre = -1)
        {
            var lst = await _listasBD.ObtenerListaPEPrestacionAsync<TipoPrestacion_MPE>();

            // With the -1 default, only types whose OPCIONES equals 2 are listed. With a parent
            // code, only that parent's direct children are listed.
            if (!codTipoPrestacionPadre.Equals(-1))
                {
                    lst = lst.Where(q => q.CODTIPOPRESTACIONPADRE == codTipoPrestacionPadre);
                }
                else
                {
                    lst = lst.Where(q => q.OPCIONES == 2);
                }

            // Ascending by benefit type code in both branches.
            lst = lst.OrderBy(o => o.CODTIPOPRESTACION);

            return lst;
        }

        /// <summary>
        /// Método que carga la lista de Tipo de Tramite 
        /// </summary>
        public async Task<IEnumerable<TipoTramite_MPE>> CargarListaTipoTramite()
        {
            var lst = await _listasBD.ObtenerListaPEPrestacionAsync<TipoTramite_MPE>();

            return lst;
        }

        /// <summary>
        /// Método que carga la lista de Tipo de documento
        /// </summary>
        public async Task<IEnumerable<TipoDocumento_MPP>> CargarListaTipoDocumento()
        {
            var lst = await _listasBD.ObtenerListaPEPrestacionAsync<TipoDocumento_MPP>();

            // Orden de lista
            lst = lst.OrderBy(o => o.CODTIPODOCUMENTO);
            return lst;
        }

        #region Validaciones

        /// <summary>
        /// Método que valida un Tipo de Prestacion 
        /// </summary>
        public string ValidarTipoPrestacion(string codTipoPrestacion)
        {
            // The code is checked as a number against TipoPrestacion_TPE, with no extra condition.
            return ValidarDescripcion("TipoPrestacion_TPE", "codtipoprestacion", codTipoPrestacion, "tipoprestacion", true, "tipo prestación", "");
        }

        /// <summary>
        /// Método que valida si un código existe dentro de una tabla pasada como parámetro. <br />
        /// Retorna la descripción del campo
        /// </summary>
        public string ValidarDescripcion(string tabla, string campoCodigo, string valor, string campoDescripcion, bool esNumero, string descripcionMensaje, string condicionAdicional = "")
        {
            // Null or empty codes are rejected before any quoting or lookup.
            if (string.IsNullOrEmpty(valor))
                throw new ApplicationException($"El código de {descripcionMensaje} no es válido");

            // The code is bound as a parameter; for numeric codes any non-numeric input is stopped here before it
            // reaches the lookup.
            if (esNumero && !Validar_TO.EsNumero(valor))
                throw new ApplicationException($"El código de {descripcionMensaje} debe ser numerico. Valor seleccionado ({valor})");

            // A null or empty description is taken to mean no row has that code. Both cases end in
            // the exception below, so the caller either gets a description or an
            // ApplicationException.
            string descripcion = _clasesGeneralesBD.ObtenerDescripcion(tabla, campoCodigo, valor, campoDescripcion, condicionAdicional);
            if (string.IsNullOrEmpty(descripcion))
                throw new ApplicationException($"No existe el registro de {descripcionMensaje}. Valor seleccionado ({valor})");

            return descripcion;
        }

        /// <summary>
        /// Método que obtiene el tipo Prestacion Padre
        /// </summary>
        public async Task<decimal> ObtenerTipoPrestacionPadre(decimal codTipoPrestacion)
        {
            var lst = await _listasBD.ObtenerListaPEPrestacionAsync<TipoPrestacion_MPE>();
            lst = lst.Where(w => w.CODTIPOPRESTACION == codTipoPrestacion);

            return lst.FirstOrDefault()?.CODTIPOPRESTACIONPADRE ?? -1;
        }

        /// <summary>
        /// Método que valida un tipo de trámite
        /// </summary>
        public string ValidarTipoTramite(string codTipoTramite)
        {
            // Same rule as for benefit types: the code must be numeric and present in
            // TIPOTRAMITE_TPE.
            return ValidarDescripcion("TIPOTRAMITE_TPE", "CODTIPOTRAMITE", codTipoTramite, "TIPOTRAMITE", true, "tipo trámite", "");
        }

        #endregion

        #region PE

        /// <summary>
        /// Método que carga la lista de tipo de vivienda.
        /// </summary>
        public async Task<IEnumerable<TipoVivienda_MPE>> CargarListaTipoVivienda(string cadenaConexion)
        {
            // This list is read through the connection string supplied by the caller, not the
            // default benefits source.
            var lst = await _listasBD.ObtenerListaParticularAsync<TipoVivienda_MPE>(cadenaConexion);

            return lst;
        }

        /// <summary>
        /// Método que carga la lista de Ciudad 
        /// </summary>
        public async Task<IEnumerable<Ciudad_MH>> CargarListaCiudad(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            var lst = await _listasBD.ObtenerListaPEPrestacionAsync<Ciudad_MH>();

            return lst;
        }

        /// <summary>
        /// Método que carga la lista de tipo de documento
        /// </summary>
        public async Task<IEnumerable<TipoDocumento_MPP>> CargarListaTipoDocumentoBeneficiario(decimal codTipoPrestacion)
        {
            // The #0 format writes the decimal with no fraction digits, so 7m becomes 7 in the
            // SQL. A fractional value is rounded by the formatter, so 7.5m would become 8.
            string query = $@"SELECT CODTIPODOCUMENTO, TIPODOCUMENTO
                FROM TIPODOCUMENTOBENEFICIARIO_TPE P WHERE CODTIPOPRESTACION = {codTipoPrestacion:#0} ORDER BY CODTIPODOCUMENTO ASC";

            var lst = await _listasBD.ObtenerListaPEPrestacionQueryAsync<TipoDocumento_MPP>(query);
            return lst;
        }

        /// <summary>
        /// Método que carga la lista de tipo de Parentesco
        /// </summary>
        public async Task<IEnumerable<Parentesco_MPP>> CargarListaTipoParentescoCesantiasDefinitivas()
        {
            var lst = await _listasBD.ObtenerListaPEPrestacionAsync<Parentesco_MPP>();
            return lst;
        }

        /// <summary>
        /// Método que carga la lista de tipo de pensión
        /// </summary>
        public async Task<IEnumerable<TipoPension_MPE>> CargarListaTipoPension(decimal codCategoriaPension, bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            var lst = await _listasBD.ObtenerListaPEPrestacionAsync<TipoPension_MPE>();

            // Only pension types of the given category are kept, and only when ESCATEGORIA is null
            // or exactly "N". Rows marked as categories themselves never appear as choices.
            lst = lst.Where(w => w.CODCATEGORIAPENSION == codCategoriaPension && (w.ESCATEGORIA == null || w.ESCATEGORIA.CompareTo("N") == 0));
            return lst;
        }

        /// <summary>
        /// Método que carga la lista de fondo privado
        /// </summary>
        public async Task<IEnumerable<FondoPrivado_MPE>> CargarListaFondoPrivado()
        {
            var lst = await _listasBD.ObtenerListaPEPrestacionAsync<FondoPrivado_MPE>();
            // Sorted alphabetically by fund name.
            lst = lst.OrderBy(o => o.FONDOPRIVADO);

            return lst;
        }

        /// <summary>
        /// Método que carga la lista de tipo usuario externo 
        /// </summary>
        public async Task<IEnumerable<TipoUsusarioExterno_MH>> CargarListaTipoUsuarioExterno(string cadenaConexion)
        {
            // Read through the caller's connection string.
            var lst = await _listasBD.ObtenerListaParticularAsync<TipoUsusarioExterno_MH>(cadenaConexion);
            return lst;
        }

        /// <summary>
        /// Método que valida si un código existe dentro de una tabla pasada como parámetro. <br />
        /// Retorna la descripción del campo
        /// </summary>
        public string ValidarDescripcion(string objeto, string valor, bool esNumero, string descripcionMensaje, string modulo = "PE")
        {
            // Names are built by convention from one object name. For example, objeto "Banco" with
            // the default module "PE" checks table Banco_TPE, code column CodBanco and description
            // column Banco.
            string tabla = $"{objeto}_T{modulo}";
            string campoCodigo = $"Cod{objeto}";
            string campoDescripcion = objeto;

            return ValidarDescripcion(tabla, campoCodigo, valor, campoDescripcion, esNumero, descripcionMensaje, "");
        }

        /// <summary>
        /// Método que carga la lista de Tipo de cuenta para TO
        /// </summary>
        public async Task<IEnumerable<CuentaTipo_MPE_TO>> CargarListaTipoCuentaFiltro(string condicion)
        {
            var lst = await _listasBD.ObtenerListaPEPrestacionAsync<CuentaTipo_MPE_TO>();

            return lst;
        }

        /// <summary>
        /// Método que carga la lista de Banco para TO
        /// </summary>
        public async Task<IEnumerable<Banco_MPE_TO>> CargarListaBancoFiltro(string condicion)
        {
            var lst = await _listasBD.ObtenerListaPEPrestacionAsync<Banco_MPE_TO>();

            return lst;
        }

        /// <summary>
        /// Método que carga la lista de Parentesco Pension
        /// </summary>
        public async Task<IEnumerable<Parentesco_MPP>> CargarListaTipoParentescoPension(string cadenaConexion, bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            // The inner join keeps only kinship codes listed as entries under the alias
            // PREPENBENPAR. A kinship with no entry there is never offered, and each matching
            // alias entry yields a row.
            var query = @"SELECT P.*
                FROM PARENTESCO_TPP P INNER JOIN ALIASNUMERODET_TH AN ON AN.CODALIASNUMERO = 'PREPENBENPAR' AND AN.CODENTRADA = P.CODPARENTESCO";

            // Both the query and the caller's connection string go to the lookup.
            var lst = await _listasBD.ObtenerListaParticularPrestacion<Parentesco_MPP>(query, cadenaConexion);
            return lst;
        }

        /// <summary>
        /// Método que carga la lista de Ciudad Colombia 
        /// </summary>
        public async Task<IEnumerable<CiudadColombia_VPP>> CargarListaCiudadColombia()
        {
            var lst = await _listasBD.ObtenerListaPEPrestacionAsync<CiudadColombia_VPP>();

            return lst;
        }

        /// <summary>
        /// Método que valida una ciudad de Colombia y retorna el código de la ciudad
        /// </summary>
        public async Task<string> ValidarCiudadColombiaExtAsync(string codCiudad)
        {
            // Convert.ToDecimal turns a null code into 0. It throws FormatException for
            // non-numeric text, and parses with the current culture.
            return await _listasBD.ValidarCiudadColombiaExt(Convert.ToDecimal(codCiudad));
        }

        #endregion
    }
}
