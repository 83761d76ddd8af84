using System;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.NTF.MD;
using EVROLIN.HG.Proceso;


namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Proceso que trabaja las inconsistencias de la historia laboral.
    /// </summary>
    public class InconsistenciaHistLabPrc : BasePrc
    {
        private InconsistenciaHistLabBD bdInconsistenciaHistLab; 
                
        /// <summary>
        /// Inicializar la clase.
        /// </summary>
        /// <param name="MotorBD"></param>
        public InconsistenciaHistLabPrc(Motor MotorBD)
            : base(MotorBD)
		{
            bdInconsistenciaHistLab = new InconsistenciaHistLabBD(MotorBD);
        }

        /// <summary>
        /// Actualizar la inconsistencia con la respuesta de la secretaría
        /// </summary>
        public void ActualizarXSecretaria(decimal CODINCONSISTENCIAHISTORIA, decimal CODACCIONSECRETARIA, string OBSERVACIONESSECRETARIA, decimal ESTADO)
        {

            // Both values are checked in their string form. A failure stops the update with an
            // ApplicationException before the database is touched.
            if (Convert.ToString(CODACCIONSECRETARIA) == "" || !EVROLIN.HG.Comun.Validar.EsNumero(Convert.ToString(CODACCIONSECRETARIA)))
                throw new ApplicationException("Se requiere CodAccionSecretaria");
            if (Convert.ToString(ESTADO) == "" || !EVROLIN.HG.Comun.Validar.EsNumero(Convert.ToString(ESTADO)))
                throw new ApplicationException("Se requiere Estado");
            // An empty observation is stored as "%". For example, "" gives "%" and "Revisado"
            // stays "Revisado".
            string OBSERVACIONESSECRETARIA1 = ValidarCampo(OBSERVACIONESSECRETARIA, "%", "Texto", "");
            bdInconsistenciaHistLab.ActualizarXSecretaria(CODINCONSISTENCIAHISTORIA, CODACCIONSECRETARIA, OBSERVACIONESSECRETARIA1, ESTADO);
        }







        /// <summary>
        /// Metodo que valida si un campo es numérico, fecha o texto.
        /// </summary>
        /// <param name="Valor">Valor del campo.</param>
        /// <param name="ValorXDefecto">Valor asignado por defecto al campo.</param>
        /// <param name="Tipo">Tipo de campo (Numerico, Fecha, Texto).</param>
        /// <param name="Mensaje">Mensaje de Error correspondiente.</param>
        /// <returns>Valor resultante.</returns>
        public string ValidarCampo(string Valor, string ValorXDefecto, string Tipo, string Mensaje)
        {
            // An unknown Tipo leaves the default value in place and never throws.
            string Resultado = ValorXDefecto;
            switch (Tipo)
            {
                case "Numerico":    //Valida el campo numérico
                    // An empty value returns the default. A non-empty value that does not pass the
                    // check throws an ApplicationException carrying Mensaje.
                    if (Valor != "")
                    {
                        if (EVROLIN.HG.Comun.Validar.EsNumero(Valor))
                        {
                            Resultado = Valor;
                        }
                        else
                            throw new ApplicationException(Mensaje);
                    }
                    else
                        Resultado = ValorXDefecto;
                    break;

                case "Fecha":    //Valida el campo tipo Fecha
                    if (Valor != "")
                    {
                        if (EVROLIN.HG.Comun.Validar.EsFecha(Valor))
                        {
                            Resultado = Valor;
                        }
                        else
                            throw new ApplicationException(Mensaje);
                    }
                    else
                        Resultado = ValorXDefecto;
                    break;

                case "Texto":    //Valida el campo tipo Texto
                    // Text is not checked. Only the empty string is replaced by the default.
                    if (Valor != "")
                    {
                        Resultado = Valor;
                    }
                    else
                        Resultado = ValorXDefecto;
                    break;
            }
            return Resultado;
        }
    }
}
