using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Proceso.ClienteHttp;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Threading.Tasks;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Process-layer facade over AfiliadoBD. Most members pass straight through to the data layer.
    /// This class owns the AfiliadoBD instance and disposes it with itself.
    /// </summary>
    public class AfiliadoPrc : BasePrc
    {
        // CREACIÓN DE OBJETOS DEL BD
        AfiliadoBD _afiliadoBD;

        /// <summary>
        /// Se inicializan los objetos de la capa BD
        /// </summary>
        /// <param name="MotorBD"></param>
        public AfiliadoPrc(Motor MotorBD)
            : base(MotorBD)
        {
            //INICIALIZACION DE OJETOS CAPA BD
            _afiliadoBD = new AfiliadoBD(Motor);
        }

        /// <summary>
        /// Destructor
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The data object is disposed only on an explicit Dispose call. The field is cleared
            // on both paths, so any call after disposal fails on a null reference.
            if (disposing)
            {
                _afiliadoBD.Dispose();
            }
            _afiliadoBD = null;
            base.Dispose(disposing);
        }
        /// <summary>
        /// CargarAfiliado:Permite cargar los datos del afiliado.
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <param name="codAfiliado"></param>
        /// <returns></returns>
        public Afiliado_MFM CargarAfiliado(decimal codEmpleado, decimal codAfiliado)
        {
            return _afiliadoBD.CargarAfiliado(codEmpleado, codAfiliado);
        }

        /// <summary>
        /// CargarAfiliado:Permite cargar los datos del afiliado.
        /// </summary>
        /// <param name="afiliadoNumeroDocumento"></param>
        /// <returns></returns>
        public Afiliado_MFM CargarAfiliado(string afiliadoNumeroDocumento)
        {
            return _afiliadoBD.CargarAfiliado(afiliadoNumeroDocumento);
        }
        public List<Afiliado_MFM> SeleccionarXParentesco(string NumeroDocumentoRef, decimal codParentesco)
        {
            return _afiliadoBD.SeleccionarXParentesco(NumeroDocumentoRef, codParentesco);
        }
        /// <summary>
        /// TraerAfiliadoInactivo:Obtiene datos del afiliado que se encuentran actualmente inactivos  
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <param name="numeroDocumento"></param>
        /// <param name="codParentesco"></param>
        /// <returns></returns>
        public Afiliado_MFM TraerAfiliadoInactivo(string codEmpleado, string numeroDocumento, decimal codParentesco)
        {
            return _afiliadoBD.TraerAfiliadoInactivo(codEmpleado, numeroDocumento, codParentesco);
        }
        /// <summary>
        /// Lista los afiliados desde API GALBEDEX
        /// </summary>
        public List<Afiliado_M> SeleccionarAfiliadosAPI(string filtro)
        {
            // AppSettings yields null for a missing key, and that null is passed on to the HTTP
            // client unchanged.
            var apiDorlenexUrl = ConfigurationManager.AppSettings["ApiGALBEDEXUrl"];
            var apiDorlenexUriCargarAfiliado = ConfigurationManager.AppSettings["ApiGALBEDEXUriCargarAfiliado"];
            List<Afiliado_M> modelo = null;

            // Task.Run moves the await onto the thread pool, so the continuation never needs the
            // caller's synchronization context while the caller blocks. GetAwaiter().GetResult()
            // rethrows the original exception, not an AggregateException.
            Task.Run(async () =>
            {
                // The filter is appended as given after "filtro=", so filtro "123" sends
                // "filtro=123".
                modelo = await ClienteApiGALBEDEX.ConsumirApi<List<Afiliado_M>, string>(MetodosHttpEnum.Get, "", apiDorlenexUrl, apiDorlenexUriCargarAfiliado, null, "filtro=" + filtro);
            }).GetAwaiter().GetResult();
            return modelo;
        }

        /// <summary>
        /// Obtiene afiliado ingresando el tipo documento y número documento
        /// </summary>
        /// <param name="numeroDocumento"></param>
        /// <param name="codTipoDocumento"></param>
        /// <returns></returns>
        public Afiliado_MFM Seleccionar(decimal codTipoDocumento, string numeroDocumento)
        {
            return _afiliadoBD.Seleccionar(codTipoDocumento, numeroDocumento);
        }

        /// <summary>
        /// Obtiene afiliado ingresando el tipo documento, número documento y código afiliado
        /// </summary>
        /// <param name="numeroDocumento"></param>
        /// <param name="codTipoDocumento"></param>
        /// <returns></returns>
        public Afiliado_MFM SeleccionarXTipoAfiliado(decimal codTipoDocumento, string numeroDocumento, decimal codTipoAf)
        {
            return _afiliadoBD.SeleccionarXTipoAfiliado(codTipoDocumento, numeroDocumento, codTipoAf);
        }

        /// <summary>
        /// Obtiene afiliado ingresando el tipo documento, número documento y código afiliado
        /// </summary>
        /// <param name="numeroDocumento"></param>
        /// <param name="codTipoDocumento"></param>
        /// <returns></returns>
        public Afiliado_MFM SeleccionarXAfiliado(decimal codTipoDocumento, string numeroDocumento, decimal codAfiliado)
        {
            return _afiliadoBD.SeleccionarXAfiliado(codTipoDocumento, numeroDocumento, codAfiliado);
        }

        /// <summary>
        /// TraerBeneficiarios:Trae beneficiarios.
        /// </summary>
        /// <param name="codAfiliadoRef"></param>
        /// <returns></returns>
        public List<Afiliado_M> TraerBeneficiarios(decimal codAfiliadoRef)
        {
            return _afiliadoBD.TraerBeneficiarios(codAfiliadoRef);
        }

        public Afiliado_MFM BeneficiariosXNumDoc(string numeroDocumento, decimal codTipoDocumento)
        {
            return _afiliadoBD.BeneficiariosXNumDoc(numeroDocumento, codTipoDocumento);
        }

        /// <summary>
        /// Returns an empty string when no member matches. It throws when the member's type is 2 or
        /// 3 or when ACTIVO contains "0". The null check must stay first, because both later checks
        /// read the record.
        /// </summary>
        public string TraerNombreAfiliado(decimal codTipoDocumento, string numeroDocumento)
        {
            Afiliado_MFM afiliado = _afiliadoBD.Seleccionar(codTipoDocumento, numeroDocumento);
            if (afiliado == null) return "";
            if (afiliado.CODTIPOAFILIADO == 2 || afiliado.CODTIPOAFILIADO == 3)
            {
                throw new ApplicationException("El número documento del nuevo cotizante debe ser de un cotizante. ");
            }
            if (afiliado.ACTIVO.Contains("0"))
            {
                throw new ApplicationException("El nuevo cotizante o pensionado debe estar Activo. ");
            }
            // Missing middle parts still leave their separating spaces. For example, "ANA", no
            // NOMBRE2, "PEREZ", no APELLIDO2 gives "ANA  PEREZ " (double space, trailing space).
            return afiliado.NOMBRE1 + " " + (!string.IsNullOrEmpty(afiliado.NOMBRE2) ? afiliado.NOMBRE2 : string.Empty) + " " + afiliado.APELLIDO1 + " " + (!string.IsNullOrEmpty(afiliado.APELLIDO2) ? afiliado.APELLIDO2 : string.Empty);
        }

        public List<Afiliado_MFM> CargarAfiliados(decimal codEmpleado)
        {
            return _afiliadoBD.CargarAfiliados(codEmpleado);
        }

        /// <summary>
        /// CargarAfiliadosActivos: Cargar lista de beneficiarios activos - para ingreso de afiliaciones
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <returns></returns>
        public List<Afiliado_MFM> CargarAfiliadosActivos(decimal codEmpleado)
        {
            return _afiliadoBD.CargarAfiliadosActivos(codEmpleado);
        }
        /// <summary>
        /// VerifAfiliadoEnOtroCotizante: Verificar que los beneficiarois no estén activos en otro cotizante
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <param name="numeroDocAfiliad"></param>
        /// <param name="codTipoDoc"></param>
        /// <returns></returns>
        public void verifAfiliadoEnOtroCotizante(decimal? codEmpleado, string numeroDocAfiliad, decimal codTipoDoc)
        {
            // A null codEmpleado is passed through to the data layer unchanged. Any positive
            // result becomes an ApplicationException for the caller.
            bool tieneAfiliados = _afiliadoBD.verifAfiliadoEnOtroCotizante(codEmpleado, numeroDocAfiliad, codTipoDoc);
            if (tieneAfiliados)
                throw new ApplicationException("El beneficiarios se encuentra activo en otro cotizante");
        }

        public List<Afiliado_M> ListaAfiliados(decimal codEmp)
        {
            return _afiliadoBD.ListaAfiliados(codEmp);
        }

        public List<Afiliado_M> ListaAfiliadosBeneficiarios(decimal codEmp)
        {
            return _afiliadoBD.ListaAfiliadosBeneficiarios(codEmp);
        }
    }
}
