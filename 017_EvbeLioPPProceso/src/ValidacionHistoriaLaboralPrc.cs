/*
 * Validates string inputs for work-history inconsistency records and passes them to one data
 * object held for the instance, converted to decimals where numeric. Required fields are checked
 * first and raise ApplicationException with a message on failure. Optional fields then go through
 * ValidarCampo, which replaces blanks with a default and checks the format of the rest. Insertar
 * draws a new key from the table sequence, while Actualizar and both ActualizarEstado overloads
 * work on existing records. EnviarCorreo queues mail to the process addresses plus one official
 * when a pista setting allows it.
 */
using System;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;

namespace EvbeLio.PP.Proceso
{
    public class ValidacionHistoriaLaboralPrc : BasePrc
    {
        /// <summary>
        /// Created in the constructor and released in Dispose. Every data call in this class goes
        /// through it.
        /// </summary>
        ValidacionHistoriaLaboralBD bdValidacionHistoriaLaboral;

        public ValidacionHistoriaLaboralPrc(Motor MotorBD) : base(MotorBD)
        {
            bdValidacionHistoriaLaboral = new ValidacionHistoriaLaboralBD(MotorBD);
        }


        /// <summary>
        /// Releases the data object only on the disposing path, but clears the reference on both
        /// paths before the base class cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdValidacionHistoriaLaboral.Dispose();
            }
            bdValidacionHistoriaLaboral = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Every check runs before SecuenciaCodigo is called, so rejected input never reaches the
        /// sequence or the insert.
        /// </summary>
        public void Insertar(string CODTIPOINCONSISTENCIA, string CODNOVEDAD, string NOVEDAD, string CODEMPLEADO,
                        string FECHAINICIO, string FECHAFIN, string CODACTOADMVO, string FECHAACTOADMVO, string NUMACTOADMVO,
                        string CODUBICACIONLABORAL, string CODDEPENDENCIA, string OBSERVACIONESEMPLEADO, string CODACCIONSECRETARIA,
                        string OBSERVACIONESSECRETARIA, string ESTADO, string FECHAREPORTE, string CODDEPURACIONPROCESO)
        {
  
            // The blank test comes first, then Validar.EsNumero checks the format. A failure on
            // either raises the message shown.
            if (CODTIPOINCONSISTENCIA == "" || !Validar.EsNumero(CODTIPOINCONSISTENCIA))
                throw new ApplicationException("Se requiere el Tipo de inconsistencia");

            if (CODNOVEDAD == "" || !Validar.EsNumero(CODNOVEDAD))
                throw new ApplicationException("Se requiere Novedad");

            if (NOVEDAD == "")
                throw new ApplicationException("Se requiere Novedad");

            if (CODEMPLEADO == "" || !Validar.EsNumero(CODEMPLEADO))
                throw new ApplicationException("Se requiere el Codigo del Empleado");

            if (ESTADO == "" || !Validar.EsNumero(ESTADO))
                throw new ApplicationException("Se requiere Estado de la inconsistencia");

            if (FECHAREPORTE == "" || !Validar.EsFecha(FECHAREPORTE))
                throw new ApplicationException("Se Requiere Fecha de Reporte");

            // Only emptiness is checked here. The value is passed on as text, without parsing.
            if (CODDEPURACIONPROCESO == "")
                throw new ApplicationException("Se requiere CodDepuracionProceso");
            String vFECHAINICIO;
            String vFECHAFIN;
            Decimal vCodInconsistenciaHL;


            // For optional fields, a blank becomes the default: '%' for dates and free text, '0'
            // for numeric codes and dependency. A non-blank numeric or date value that fails its
            // check throws the given message.
            vFECHAINICIO = ValidarCampo(FECHAINICIO, "%", "Fecha", "Se requiere Fecha de Inicio");
            vFECHAFIN = ValidarCampo(FECHAFIN, "%", "Fecha", "Error en el formato de la Fecha Fin");
            String vCODAVTODMVO = ValidarCampo(CODACTOADMVO, "0", "Numerico", "Formato incorrecto en CodActoAdmvo");
            String vFECHAACTOADMVO = ValidarCampo(FECHAACTOADMVO, "%", "Fecha", "Formato incorrecto en FechaActoAdmvo");
            String vNUMEROACTOADMVO = ValidarCampo(NUMACTOADMVO, "%", "Texto", "");
            String vCODUBICALABOR = ValidarCampo(CODUBICACIONLABORAL, "0", "Numerico", "Formato incorrecto en UbicacionLaboral");
            String vCODDEPENDENCIA = ValidarCampo(CODDEPENDENCIA, "0", "Texto", "Formato incorrecto en Dependencia");
            String vOBSERVACIONESEMPLEADO = ValidarCampo(OBSERVACIONESEMPLEADO, "%", "Texto", "");
            String vCODACCIONSECRETARIA = ValidarCampo(CODACCIONSECRETARIA, "0", "Numerico", "Formato incorrecto en Accion Secretaria");
            String vOBSERVACIONESSECRETARIA = ValidarCampo(OBSERVACIONESSECRETARIA, "%", "Texto", "");

            // Secuencia de la tabla
            vCodInconsistenciaHL = Motor.SecuenciaCodigo("InconsistenciaHistLab_tpp", "CodInconsistenciaHistLab");

            // The '0' defaults let the decimal.Parse calls turn blank optional codes into 0, while
            // date and text fields are passed on as strings.
            bdValidacionHistoriaLaboral.Insertar(vCodInconsistenciaHL,
                decimal.Parse(CODTIPOINCONSISTENCIA),
                decimal.Parse(CODNOVEDAD),
                NOVEDAD,
                decimal.Parse(CODEMPLEADO),
                vFECHAINICIO,
                vFECHAFIN,
                decimal.Parse(vCODAVTODMVO),
                vFECHAACTOADMVO,
                vNUMEROACTOADMVO,
                decimal.Parse(vCODUBICALABOR),
                vCODDEPENDENCIA,
                vOBSERVACIONESEMPLEADO,
                decimal.Parse(vCODACCIONSECRETARIA),
                vOBSERVACIONESSECRETARIA,
                decimal.Parse(ESTADO),
                FECHAREPORTE,
                CODDEPURACIONPROCESO);
        }

        /// <summary>
        /// Validates like Insertar but also needs the existing key in CODINCONSISTENCIA. It takes
        /// no state, report date, secretaria action or secretaria observations.
        /// </summary>
        public void Actualizar(String CODINCONSISTENCIA, string CODTIPOINCONSISTENCIA, string CODNOVEDAD, string NOVEDAD, string CODEMPLEADO,
                        string FECHAINICIO, string FECHAFIN, string CODACTOADMVO, string FECHAACTOADMVO, string NUMACTOADMVO,
                        string CODUBICACIONLABORAL, string CODDEPENDENCIA, string OBSERVACIONESEMPLEADO, string CODDEPURACIONPROCESO)
        {
            if (CODINCONSISTENCIA == "" || !Validar.EsNumero(CODINCONSISTENCIA))
                throw new ApplicationException("Se requiere de Cod Inconsistencia");

            if (CODTIPOINCONSISTENCIA == "" || !Validar.EsNumero(CODTIPOINCONSISTENCIA))
                throw new ApplicationException("Se requiere el Tipo de inconsistencia");

            if (CODNOVEDAD == "" || !Validar.EsNumero(CODNOVEDAD))
                throw new ApplicationException("Se requiere Novedad");

            if (NOVEDAD == "")
                throw new ApplicationException("Se requiere Novedad");

            if (CODEMPLEADO == "" || !Validar.EsNumero(CODEMPLEADO))
                throw new ApplicationException("Se requiere el Codigo del Empleado");

            if (CODDEPURACIONPROCESO == "")
                throw new ApplicationException("Se requiere CodDepuracionProceso");

            String vFECHAINICIO;
            String vFECHAFIN;

            vFECHAINICIO = ValidarCampo(FECHAINICIO, "%", "Fecha", "Se requiere Fecha de Inicio");
            vFECHAFIN = ValidarCampo(FECHAFIN, "%", "Fecha", "Error en el formato de la Fecha Fin");
            String vCODAVTODMVO = ValidarCampo(CODACTOADMVO, "0", "Numerico", "Formato incorrecto en CodActoAdmvo");
            String vFECHAACTOADMVO = ValidarCampo(FECHAACTOADMVO, "%", "Fecha", "Formato incorrecto en FechaActoAdmvo");
            String vNUMEROACTOADMVO = ValidarCampo(NUMACTOADMVO, "%", "Texto", "");
            String vCODUBICALABOR = ValidarCampo(CODUBICACIONLABORAL, "0", "Numerico", "Formato incorrecto en UbicacionLaboral");
            String vCODDEPENDENCIA = ValidarCampo(CODDEPENDENCIA, "0", "Texto", "Formato incorrecto en Dependencia");
            String vOBSERVACIONESEMPLEADO = ValidarCampo(OBSERVACIONESEMPLEADO, "%", "Texto", "");

            // The key is parsed from CODINCONSISTENCIA instead of being drawn from the sequence.
            bdValidacionHistoriaLaboral.Actualizar(decimal.Parse(CODINCONSISTENCIA),
                decimal.Parse(CODTIPOINCONSISTENCIA),
                decimal.Parse(CODNOVEDAD),
                NOVEDAD,
                decimal.Parse(CODEMPLEADO),
                vFECHAINICIO,
                vFECHAFIN,
                decimal.Parse(vCODAVTODMVO),
                vFECHAACTOADMVO,
                vNUMEROACTOADMVO,
                decimal.Parse(vCODUBICALABOR),
                vCODDEPENDENCIA,
                vOBSERVACIONESEMPLEADO,
                CODDEPURACIONPROCESO);
        }

        /// <summary>
        /// Changes the state of one inconsistency. Both values must be non-blank numbers and are
        /// parsed to decimal.
        /// </summary>
        public void ActualizarEstado(String CODINCONSISTENCIA, String ESTADO)
        {
            if (CODINCONSISTENCIA == "" || !Validar.EsNumero(CODINCONSISTENCIA))
                throw new ApplicationException("Se requiere de Cod Inconsistencia");

            if (ESTADO == "" || !Validar.EsNumero(ESTADO))
                throw new ApplicationException("Se requiere Estado");

            bdValidacionHistoriaLaboral.ActualizarEstado(decimal.Parse(CODINCONSISTENCIA), decimal.Parse(ESTADO));
        }

        /// <summary>
        /// Changes the state by employee and validation process. The values are checked but passed
        /// on as strings, without parsing.
        /// </summary>
        public void ActualizarEstado(String CodEmpleado, String CodDepuracionProceso, String Estado)
        {
            if (CodEmpleado == "" || !Validar.EsNumero(CodEmpleado))
                throw new ApplicationException("Se requiere Cod Inconsistencia");

            if (CodDepuracionProceso == "")
                throw new ApplicationException("Se requiere Código del proceso de validaciçon");

            if (Estado == "" || !Validar.EsNumero(Estado))
                throw new ApplicationException("Se requiere Estado");

            bdValidacionHistoriaLaboral.ActualizarEstado(CodEmpleado, CodDepuracionProceso, Estado);
        }


        /// <summary>
        /// Picks the value or its default according to Tipo. An empty Valor always returns
        /// ValorXDefecto. For 'Numerico' and 'Fecha', a non-empty Valor is returned only if it
        /// passes the check; otherwise Mensaje is thrown. 'Texto' accepts any non-empty Valor and
        /// never throws, so its Mensaje is unused. Any other Tipo returns ValorXDefecto. Example:
        /// ('', '0', 'Numerico', m) gives '0'; ('12', '0', 'Numerico', m) gives '12'.
        /// </summary>
        public String ValidarCampo(String Valor, String ValorXDefecto, String Tipo, String Mensaje)
        {
            String ValXCampo = ValorXDefecto;

            switch (Tipo)
            {
                case "Numerico": if (Valor != "")
                {
                    if (Validar.EsNumero(Valor))
                        ValXCampo = Valor;
                    else
                        throw new ApplicationException(Mensaje);
                }
                else
                    ValXCampo = ValorXDefecto;
                    break;

                case "Fecha": if (Valor != "")
                {
                    if (Validar.EsFecha(Valor))
                        ValXCampo = Valor;
                    else
                        throw new ApplicationException(Mensaje);
                }
                else
                    ValXCampo = ValorXDefecto;
                    break;

                case "Texto": if (Valor != "")
                    ValXCampo = Valor;
                else
                    ValXCampo = ValorXDefecto;
                    break;

            }

            return ValXCampo;
        }

        /// <summary>
        /// Sends nothing unless CorreoPorPista is true for the PP, ValidacionHistLaboral, S entry.
        /// Otherwise, for each address row loaded for the process, it appends the official's
        /// address and inserts one mail per semicolon-separated entry.
        /// </summary>
        public void EnviarCorreo(String CodProceso, String Detalle, String CorreoFuncionario)
        {
            if (bdValidacionHistoriaLaboral.CorreoPorPista("PP", "ValidacionHistLaboral", "S"))
            {
                using (CorreoBD bd = new CorreoBD(Motor))
                {
                    bd.CargarEmail(CodProceso);
                    foreach (var Row in bd.dsCorreo.EMail)
                    {
                        Row.BeginEdit();
                        // The combined list lives only in the loaded row, and AcceptChanges marks
                        // that row unchanged. For example, 'a;b' plus 'c' gives three mails.
                        Row.EMail += ";" + CorreoFuncionario;
                        Row.AcceptChanges();
                        Row.EndEdit();
                        try
                        {
                            string[] Memo = Row.EMail.Split(';');
                            int Memoupper = Memo.GetUpperBound(0);
                            foreach (String Val in Memo)
                            {
                                // Each mail gets a fresh value from the global Correo sequence,
                                // the fixed subject and state T.
                                bd.InsertarCorreo(Motor.ValorSecuenciaGlobal("Correo"), Val, "Humano en Línea: Validación de Información", Detalle, "T");
                            }
                        }
                        catch (Exception e)
                        {
                            // Any insert failure is rethrown as ApplicationException carrying only
                            // the original message, which stops the remaining sends.
                            throw new ApplicationException(e.Message);
                        }
                    }
                }
            }
        }
    }
}
