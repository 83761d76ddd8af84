/*
 * Prepares a severance and interest certificate report request for one employee of one entity.
 * Inicializar reads the entity and employee codes and gets that entity's engine. Ejecutar loads
 * FNA interest detail for the employee's document, reads the report code from the CCI_CODREP
 * setting, and copies the report's XML parameters and connection code onto this same request. It
 * then changes the request's type to JR and returns its state to Inicial. Errors are stored on the
 * request as Error.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Proceso;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;

namespace EvbeLio.FM.Proceso
{
    public class ArchivoCertCesantiasIntPrc : BasePrc, IArchivoFM
    {
        CertCesantiaseInteresesPrc _certCesatniasIntPrc;
        ProcesoEstadoPrc _procesoEstadoPrc;
        PeticionBD _peticionBD;
        long _codPeticion;
        decimal _codEntidad;
        decimal _codEmpleado;
        Motor _motorInterno;

        public ArchivoCertCesantiasIntPrc(Motor MotorBD) : base(MotorBD)
        {
            _certCesatniasIntPrc = new CertCesantiaseInteresesPrc(MotorBD);
            _procesoEstadoPrc = new ProcesoEstadoPrc(MotorBD);
            _peticionBD = new PeticionBD(MotorBD);
        }

        public void Inicializar(long codPeticion, List<PeticionFMParametro> parametros, bool cterEspeciales, bool archivoBase)
        {
            _codPeticion = codPeticion;
            // Position 0 is the entity code and position 1 the employee code. The engine is
            // resolved here, outside any try, so a lookup failure reaches the caller instead of
            // the request.
            _codEntidad = Convert.ToDecimal(parametros.ValorParametro(0));
            _codEmpleado = Convert.ToDecimal(parametros.ValorParametro(1));
            _motorInterno = UtilHGPrc.ObtenerMotor(Motor, _codEntidad, true);
        }

        public void Ejecutar(object o) => Ejecutar();

        public void Ejecutar()
        {
            try
            {
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "Iniciando proceso consulta FNA...");
                // This is rebuilt on the entity engine, so employee and report lookups read that
                // entity's database instead of the base one.
                _certCesatniasIntPrc = new CertCesantiaseInteresesPrc(_motorInterno);
                
                //Consultar FNA
                InteresesCesantiasPrc interesesCesantiasPrc = new InteresesCesantiasPrc(_motorInterno);


                var moeldoCierteCesantiaseInteresesVM = new CertCesantiaseInteresesVM();
                moeldoCierteCesantiaseInteresesVM.CodEmpleado = _codEmpleado;

                Empleado_MPP empleado = _certCesatniasIntPrc.ObtenerDatosEmpleado(_codEmpleado);

                //FNA - DETALLE
                interesesCesantiasPrc.CargarInteresesFNADet(empleado.CODTIPODOCUMENTO, Convert.ToDecimal(empleado.NUMDOCUMENTO), null); 


                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "Iniciando proceso de generación de archivo...");
                string strCodrepCierteCesantiaseIntereses = _motorInterno.LeerConfiguracion2("CCI_CODREP", "");
                // The setting must exist and parse as a decimal. Otherwise the
                // ApplicationException message is stored as the request's error.
                if (string.IsNullOrWhiteSpace(strCodrepCierteCesantiaseIntereses) || !decimal.TryParse(strCodrepCierteCesantiaseIntereses, out decimal codrepCierteCesantiaseIntereses))
                    throw new ApplicationException("Debe configurar el código de reporte CONFIGURACION2_TH: 'CCI_CODREP'");

                PeticionReporte_M peticion = _certCesatniasIntPrc.ObtenerPeticionReporte(codrepCierteCesantiaseIntereses, _codEmpleado);
                _peticionBD.ActualizarParamXML(_codPeticion, peticion.Peticion.PARAMXML);
                _peticionBD.ActualizarCodigoConexion(_codPeticion, peticion.Peticion.CODCONEXION);
                _peticionBD.ActualizarPeticionTipo(_codPeticion, "JR");
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Inicial, "Generando archivo de certificado...");
            }
            catch (ApplicationException ex)
            {
                // Expected errors store only their message and are not logged through EventoCatch.
                // Other errors are logged, and the message chain built by
                // ObtenerCadenaMensajeException is stored.
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Error, ex.Message);
            }
            catch (Exception ex)
            {
                string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                UtilHG.EventoCatch(ex);
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Error, mensaje);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _certCesatniasIntPrc.Dispose();
                _procesoEstadoPrc.Dispose();
            }
            _certCesatniasIntPrc = null;
            _procesoEstadoPrc = null;
            base.Dispose(disposing);
        }
    }
}
