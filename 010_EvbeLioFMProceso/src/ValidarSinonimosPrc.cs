/*
 * Checks database synonyms in up to three schemas and records each problem as a general validation
 * error under the "VALIDAR_SINONIMO" key in the entity's database. Inicializar must run first to
 * store the process code and parameters. Ejecutar then clears earlier errors and checks the
 * PARTICULAR schema through the entity connection. It then checks GENERAL and GALBEDEX when their
 * connections are set and resolve, reporting progress at 0, 25, 50, 75 and 100 percent. An
 * exception inside the run ends it with state "E", naming the phase in progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using System.Data;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;
using EvbeLio.CL.BD;
namespace EvbeLio.FM.Proceso
{
    public class ValidarSinonimosPrc : BasePrc, IProcesoFM
    {
        /// <summary>
        /// Status writer owned by this instance: it is created in the constructor and released in
        /// Dispose, and every state update of a run goes through it.
        /// </summary>
        private ProcesoEstadoPrc _procesoEstadoPrc;

        long _codProceso;
        decimal _codEntidad;
        string _codConexionGeneral;
        string _codConexionGALBEDEX;
        /// <summary>
        /// Filter string passed unchanged to CargarSinonimoLista for every schema that is checked.
        /// </summary>
        string _filtroCadena;

        #region Inicializar
        public ValidarSinonimosPrc(Motor MotorBD) : base(MotorBD)
        {
            _procesoEstadoPrc = new ProcesoEstadoPrc(Motor);
        }

        /// <summary>
        /// The status writer is disposed only on the disposing path, but its reference is dropped
        /// on both paths before the base class cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _procesoEstadoPrc.Dispose();
            }
            _procesoEstadoPrc = null;
            base.Dispose(disposing);
        }


        public void Inicializar(long codProceso, List<ProcesoFMParametro> parametros)
        {
            _codProceso = codProceso;
            // Parameters are read by position: 0 entity, 1 general connection, 2 GALBEDEX
            // connection, 3 filter. A cast throws if a value has another type.
            _codEntidad = (decimal)parametros.ValorParametro(0);
            _codConexionGeneral = (string)parametros.ValorParametro(1);
            _codConexionGALBEDEX = (string)parametros.ValorParametro(2);
            _filtroCadena = (string)parametros.ValorParametro(3);
        }
        /// <summary>
        /// The argument is ignored; this runs exactly the same work as the parameterless Ejecutar.
        /// </summary>
        public void Ejecutar(object obj)
        {
            Ejecutar();
        }
        #endregion

        public void Ejecutar()
        {
            string esquema = "";
            // Holds the current phase name so the catch block can say where the failure happened,
            // for example "Error: Fase esquema GENERAL. ...".
            string f = "inicial";
            try
            {
                _procesoEstadoPrc.EstadoSet(_codProceso, "P", "Fase " + f + " en curso.", 0);

                // The entity's own database serves both as the PARTICULAR schema and as the place
                // where all errors are written.
                var motorEntidad = UtilHGPrc.ObtenerMotor(Motor, _codEntidad, true, "");
                using (var validacionGeneralBD = new ValidacionGeneralBD(motorEntidad))
                {
                    // Clearing first leaves the table holding only this run's errors, including
                    // the connection messages written below.
                    validacionGeneralBD.LimpiarValidacionGeneralError("VALIDAR_SINONIMO");

                    esquema = "PARTICULAR";
                    f = "esquema " + esquema;
                    _procesoEstadoPrc.EstadoSet(_codProceso, "P", "Fase " + f + " en curso.", 25);
                    VerificarSinonimo(validacionGeneralBD, motorEntidad, esquema);

                    esquema = "GENERAL";
                    f = "esquema " + esquema;
                    _procesoEstadoPrc.EstadoSet(_codProceso, "P", "Fase " + f + " en curso.", 50);
                    // A blank or unresolved connection does not stop the run: it is logged with
                    // synonym "NA" and the next schema is still checked.
                    if (!string.IsNullOrWhiteSpace(_codConexionGeneral))
                    {
                        var motorGeneral = UtilHGPrc.ObtenerMotor(Motor, _codConexionGeneral, true, "");
                        if (motorGeneral != null)
                            VerificarSinonimo(validacionGeneralBD, motorGeneral, esquema);
                        else
                            validacionGeneralBD.InsertarValidacionGeneralError("VALIDAR_SINONIMO", esquema, "NA", "No se pudo resolver la conexión al esquema GENERAL");
                    }
                    else
                        validacionGeneralBD.InsertarValidacionGeneralError("VALIDAR_SINONIMO", esquema, "NA", "No esta definida la conexión al esquema GENERAL");

                    esquema = "GALBEDEX";
                    f = "esquema " + esquema;
                    _procesoEstadoPrc.EstadoSet(_codProceso, "P", "Fase " + f + " en curso.", 75);
                    if (!string.IsNullOrWhiteSpace(_codConexionGALBEDEX))
                    {
                        var motorGalbedex = UtilHGPrc.ObtenerMotor(Motor, _codConexionGALBEDEX, false, "");
                        if (motorGalbedex != null)
                            VerificarSinonimo(validacionGeneralBD, motorGalbedex, esquema);
                        else
                            validacionGeneralBD.InsertarValidacionGeneralError("VALIDAR_SINONIMO", esquema, "NA", "No se pudo resolver la conexión al esquema GALBEDEX");
                    }
                    else
                        validacionGeneralBD.InsertarValidacionGeneralError("VALIDAR_SINONIMO", esquema, "NA", "No esta definida la conexión al esquema GALBEDEX");
                }

                // State "T" is reached only when all three phases finish without an exception.
                _procesoEstadoPrc.EstadoSet(_codProceso, "T", " Proceso Finalizado.", 100);
            }
            catch (Exception ex)
            {
                string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " Error: Fase " + f + ". " + mensaje + ".", 100);
            }
        }

        /// <summary>
        /// Opens a second ValidacionGeneralBD on the schema being checked: loading and validation
        /// use it, while errors go to the entity-side instance passed in.
        /// </summary>
        private void VerificarSinonimo(ValidacionGeneralBD validacionGeneralBD, Motor motorEsquema, string esquema)
        {
            using (var validacionGeneralBDEsq = new ValidacionGeneralBD(motorEsquema))
            {
                List<ValidacionGeneralSinonimo_M> sinonimos = validacionGeneralBDEsq.CargarSinonimoLista(_filtroCadena);

                validacionGeneralBDEsq.ValidarSinonimoLista(sinonimos);

                // Synonyms whose ERROR is still blank after validation count as valid and produce
                // no row.
                foreach (var error in sinonimos.Where(x => !string.IsNullOrWhiteSpace(x.ERROR)))
                {
                    validacionGeneralBD.InsertarValidacionGeneralError("VALIDAR_SINONIMO", esquema, error.SYNONYM_NAME, error.ERROR);
                }
            }
        }
    }
}
