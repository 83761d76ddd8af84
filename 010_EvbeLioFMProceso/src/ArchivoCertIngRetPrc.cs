/*
 * Generates an income and withholding certificate for one person whose kind is given by the first
 * request parameter. Inicializar reads the remaining parameters in the layout for that kind and
 * picks an engine: the entity engine for kinds 1 and 4, the pensioner schema engine for kinds 2
 * and 3. Ejecutar consolidates the certificate data and resolves the employee through
 * GenerarModeloFiltro. It then inserts a separate report request and marks this request Terminado
 * with that request's number. Errors raised in Ejecutar are stored on the request as Error.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using Empleado_MPP = FendaNo.Modelo.Pensionado.Empleado_MPP;

namespace EvbeLio.FM.Proceso
{
    public class ArchivoCertIngRetPrc : BasePrc, IArchivoFM
    {
        CertificacionIngRetGalbedexPrc _certificadoIngRetPrc;
        ProcesoEstadoPrc _procesoEstadoPrc;
        PeticionBD _peticionBD;
        long _codPeticion;
        decimal _tipoPersona;
        decimal _codEntidad;
        decimal _codEmpleado;
        string _numeroDocumento;
        decimal _codTipoDocumento;
        string _vigencia;
        Motor _motorInterno;
        
        public ArchivoCertIngRetPrc(Motor MotorBD) : base(MotorBD)
        {
            _certificadoIngRetPrc = new CertificacionIngRetGalbedexPrc(MotorBD);
            _procesoEstadoPrc = new ProcesoEstadoPrc(MotorBD);
            _peticionBD = new PeticionBD(MotorBD);
        }

        public void Inicializar(long codPeticion, List<PeticionFMParametro> parametros, bool cterEspeciales, bool archivoBase)
        {
            _codPeticion = codPeticion;
            _tipoPersona = Convert.ToDecimal(parametros.ValorParametro(0));

            // Layouts: kind 1 is entity, employee and validity. Kinds 2 and 3 are document number,
            // document type and validity. Kind 4 is entity, document number, document type and
            // validity. Any other kind leaves the fields and engine unset.
            switch (_tipoPersona)
            {
                case 1:
                    _codEntidad = Convert.ToDecimal(parametros.ValorParametro(1));
                    _codEmpleado = Convert.ToDecimal(parametros.ValorParametro(2));
                    // The direct string cast requires the validity parameter to already be a
                    // string.
                    _vigencia = (string)parametros.ValorParametro(3);
                    _motorInterno = UtilHGPrc.ObtenerMotor(Motor, _codEntidad, true);
                    break;
                case 2:
                    _numeroDocumento = (string)parametros.ValorParametro(1);
                    _codTipoDocumento = Convert.ToDecimal(parametros.ValorParametro(2));
                    _vigencia = (string)parametros.ValorParametro(3);
                    // CargarMotorPensionado runs here, outside any try, so a missing pensioner
                    // connection setting throws to the caller of Inicializar and is not recorded
                    // on the request.
                    _motorInterno = CargarMotorPensionado();
                    break;
                case 3:
                    _numeroDocumento = (string)parametros.ValorParametro(1);
                    _codTipoDocumento = Convert.ToDecimal(parametros.ValorParametro(2));
                    _vigencia = (string)parametros.ValorParametro(3);
                    _motorInterno = CargarMotorPensionado();
                    break;
                case 4:
                    _codEntidad = Convert.ToDecimal(parametros.ValorParametro(1));
                    _numeroDocumento = (string)parametros.ValorParametro(2);
                    _codTipoDocumento = Convert.ToDecimal(parametros.ValorParametro(3));
                    _vigencia = (string)parametros.ValorParametro(4);
                    _motorInterno = UtilHGPrc.ObtenerMotor(Motor, _codEntidad, true);
                    break;
                default:
                    break;
            }
        }

        public void Ejecutar(object o) => Ejecutar();

        public void Ejecutar()
        {
            try
            {
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "Iniciando proceso de consolidación de datos...");
                // This is rebuilt on the engine chosen in Inicializar, so consolidation and report
                // lookups run against the person's database.
                _certificadoIngRetPrc = new CertificacionIngRetGalbedexPrc(_motorInterno);
                CertificadoIngRetPeticionViewModel modeloFiltro = GenerarModeloFiltro();
                _certificadoIngRetPrc.IniciarProcesoConsolidacionCertificado(modeloFiltro);
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "Iniciando proceso de generación de archivo...");
                string strCodrepCertCrt = _motorInterno.LeerConfiguracion2("CIR_CODREP", "");
                if (string.IsNullOrWhiteSpace(strCodrepCertCrt) || !decimal.TryParse(strCodrepCertCrt, out decimal codrepCertCrt))
                    throw new ApplicationException("Debe configurar el código de reporte para el reporte de certificados CONFIGURACION2_TH: 'CIR_CODREP'");
                // CodEmpleado was overwritten in GenerarModeloFiltro from the resolved employee,
                // so this catches an employee record that has no code.
                if (modeloFiltro.CodEmpleado == null)
                    throw new ApplicationException("Debe seleccionar un empleado");
                // The document number is converted to decimal. A non-numeric or empty number
                // throws FormatException and ends in the general catch.
                PeticionReporte_M peticion = _certificadoIngRetPrc.ObtenerPeticionReporte(codrepCertCrt, Convert.ToDecimal(modeloFiltro.NumeroDocumento), _vigencia, modeloFiltro.UsuarioExterno, "");
                // The report runs as a new request. This request only records that request's
                // number in its final message.
                decimal codPeticion = _certificadoIngRetPrc.InsertarPeticion(peticion);
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Terminado, $"Se ha generado el archivo de certificados con numero de petición: {codPeticion}");
            }
            catch (ApplicationException ex)
            {
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Error, ex.Message);
            }
            catch (Exception ex)
            {
                string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                UtilHG.EventoCatch(ex);
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Error, mensaje);
            }
        }

        /// <summary>
        /// Kind 1 filters by employee code, and kind 2 by document. Kinds 3 and 4 carry the
        /// document inside a UsuarioExterno. Any other kind throws an ApplicationException.
        /// </summary>
        private CertificadoIngRetPeticionViewModel GenerarModeloFiltro()
        {
            CertificadoIngRetPeticionViewModel modeloFiltro;

            switch (_tipoPersona)
            {
                case 1:
                    modeloFiltro = new CertificadoIngRetPeticionViewModel()
                    {
                        TipoPersona = EnumTipoPersonaFiltroCertIngRet.Docente,
                        CodEmpleado = _codEmpleado,
                        Vigencia = _vigencia,
                    };
                    break;
                case 2:
                    modeloFiltro = new CertificadoIngRetPeticionViewModel()
                    {
                        TipoPersona = EnumTipoPersonaFiltroCertIngRet.Pensionado,
                        NumeroDocumento = _numeroDocumento,
                        CodTipoDocumento = _codTipoDocumento,
                        Vigencia = _vigencia,
                    };
                    break;
                case 3:
                    modeloFiltro = new CertificadoIngRetPeticionViewModel()
                    {
                        TipoPersona = EnumTipoPersonaFiltroCertIngRet.Representante,
                        Vigencia = _vigencia,
                        UsuarioExterno = new UsuarioExterno_M()
                        {
                            UsuarioExterno = new UsuarioExterno_MH()
                            {
                                CODTIPODOCUMENTO = _codTipoDocumento,
                                NUMERODOCUMENTO = _numeroDocumento
                            }
                        }
                    };
                    break;
                case 4:
                    modeloFiltro = new CertificadoIngRetPeticionViewModel()
                    {
                        TipoPersona = EnumTipoPersonaFiltroCertIngRet.BeneficiarioSED,
                        Vigencia = _vigencia,
                        UsuarioExterno = new UsuarioExterno_M()
                        {
                            UsuarioExterno = new UsuarioExterno_MH()
                            {
                                CODTIPODOCUMENTO = _codTipoDocumento,
                                NUMERODOCUMENTO = _numeroDocumento
                            }
                        }
                    };
                    break;
                default:
                    throw new ApplicationException("Tipo de persona no reconocido");
            }

            Empleado_MPP empleado = _certificadoIngRetPrc.ObtenerCodEmpleadoPorTipoPersona(modeloFiltro);
            if (empleado == null) throw new ApplicationException("No se pudo obtener el código de empleado");

            // The resolved employee's code, number and document type replace the filter values.
            // Later steps therefore use the employee's stored document, not the input one.
            modeloFiltro.CodEmpleado = empleado.CODEMPLEADO;
            modeloFiltro.NumeroDocumento = empleado.NUMDOCUMENTO;
            modeloFiltro.CodTipoDocumento = empleado.CODTIPODOCUMENTO;

            return modeloFiltro;
        }

        /// <summary>
        /// Only the two process objects are disposed and cleared here. The instance that Ejecutar
        /// rebuilt on the entity engine is the one disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _certificadoIngRetPrc.Dispose();
                _procesoEstadoPrc.Dispose();
            }
            _certificadoIngRetPrc = null;
            _procesoEstadoPrc = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Permite cargar el motor de la conexión del esquema de pensionados
        /// </summary>
        /// <returns></returns>
        /// <exception cref="ApplicationException">Cuando no se encuentra la configuración de la conexión</exception>
        private Motor CargarMotorPensionado()
        {
            // The pensioner schema connection code is read from the CONEXION_PEN setting on the
            // base engine. A blank value throws an ApplicationException before any engine is
            // built.
            string strCodCon = Motor.LeerConfiguracion2("CONEXION_PEN", "");
            if (string.IsNullOrWhiteSpace(strCodCon))
                throw new ApplicationException("No fue posible identificar la conexión del esquema de pensionados");
            return UtilHGPrc.ObtenerMotor(Motor, strCodCon, true);
        }
    }
}
