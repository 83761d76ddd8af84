using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using EF                                   = FendaNo.Modelo;
using FendaNo.BD.Contexto;


namespace FendaNo.BD
{
    /// <summary>
    /// Utilerias del motor
    /// </summary>
    public static class MotorExtension
    {
        #region "Configuracion2"
        /// <summary>
        /// Reads from AHContexto. Only the first matching row is used. A null, empty or whitespace
        /// value falls back to valorDefecto.
        /// </summary>
        public static string LeerConfiguracion2(this Motor motor, string codConfiguracion, string valorDefecto = "")
        {
            var valor = motor.AHContexto.Configuracion2_MH.FirstOrDefault(x => x.CODCONFIGURACION == codConfiguracion)?.CONFIGURACION;
            return (!string.IsNullOrWhiteSpace(valor) ? valor : valorDefecto);
        }
        #endregion 

        #region "Alias Número"
        /// <summary>
        /// Leer la configuración de los alias númerico del proyecto seleccionado
        /// </summary>
        /// <param name="motor"></param>
        /// <param name="codAliasNumero"> el código del alias númerico</param>
        /// <param name="codEntrada"> el valor de entrada del código del alias númerico </param>
        /// <param name="valorDefecto"> el valor por defecto si el codigo de entrada no se encuentra</param>
        /// <returns></returns>
        public static string LeerAliasNumeroDet(this Motor motor, string codAliasNumero, string codEntrada, string valorDefecto = "")
        {
            var aliasNumero = motor.FMContexto.AliasNumeroDet_MFM.FirstOrDefault(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada);

            // The default applies only when no row matches; a matching row with a null CODSALIDA
            // returns null.
            return (aliasNumero == null ? valorDefecto : aliasNumero.CODSALIDA);
        }

        /// <summary>
        /// Returns an empty dictionary when nothing matches. Two rows with the same CODENTRADA
        /// under one alias make Dictionary.Add throw ArgumentException.
        /// </summary>
        public static Dictionary<string, string> LeerAliasNumeroDet(this Motor motor, string codAliasNumero)
        {

            var aliasNumero = motor.FMContexto.AliasNumeroDet_MFM.Where(x => x.CODALIASNUMERO == codAliasNumero).ToList();
            var dicNumero = new System.Collections.Generic.Dictionary<string, string>();

            foreach(var alias in aliasNumero ?? new System.Collections.Generic.List<EF.FM.AliasNumeroDet_MFM>()) dicNumero.Add(alias.CODENTRADA, alias.CODSALIDA);

            return (dicNumero);
        }
        #endregion "Alias Número"
        #region "Configuración"

        
        #region "Leer configuración"
        /// <summary>
        /// Leer la configuración de la granja del proyecto seleccionado
        /// </summary>
        /// <param name="motor">la interfaz con el motor de conexión de datos</param>
        /// <param name="codConfiguracion">el código de la configuración</param>
        /// <param name="valorDefecto">el valor por defecto si el codigo de la configuracion no se encuentra</param>
        /// <returns></returns>
        public static string LeerConfiguracion_TO(this Motor motor, int codConfiguracion, string valorDefecto, string cadenaConexion)
        {
            using (var db = new PEParticularContexto(cadenaConexion, motor.Settings))
            {
                var config = db.Configuracion_MH.FirstOrDefault(x => x.CODCONFIGURACION == codConfiguracion)?.CONFIGURACION;
                return (!string.IsNullOrWhiteSpace(config) ? config : valorDefecto);
            }
        }

        /// <summary>
        /// Same reading on the mail database (CadenaConexionCorreoContextoTO), for the mail sender,
        /// which names no connection.
        /// </summary>
        public static string LeerConfiguracion_TO(this Motor motor, int codConfiguracion, string valorDefecto)
        {
            return LeerConfiguracion_TO(motor, codConfiguracion, valorDefecto, motor.CadenaConexionCorreoContextoTO);
        }
        #endregion "Leer configuración"

        public static string LeerConfiguracion2_TO(this Motor motor, string codConfiguracion, string valorDefecto)
        {
            var valor = motor.AHContexto.Configuracion2_MH.FirstOrDefault(x => x.CODCONFIGURACION == codConfiguracion)?.CONFIGURACION;
            return (!string.IsNullOrWhiteSpace(valor) ? valor : valorDefecto);
        }

        /// <summary>
        /// Unlike LeerConfiguracion2, only a missing row or a null value falls back; an empty or
        /// whitespace CONFIGURACION is returned as is.
        /// </summary>
        public static string LeerConfiguracion2EF_TO(this Motor motor, string codConfiguracion, string valorDefecto)
        {
            var valor = motor.HGContexto_TO.Configuracion2_MH.FirstOrDefault(x => x.CODCONFIGURACION == codConfiguracion);
            return valor?.CONFIGURACION ?? valorDefecto;
        }
        #endregion "Configuración"

        #region "Alias Número"
        /// <summary>
        /// Leer la configuración de los alias númerico del proyecto seleccionado
        /// </summary>
        /// <param name="motor"></param>
        /// <param name="codAliasNumero"> el código del alias númerico</param>
        /// <param name="codEntrada"> el valor de entrada del código del alias númerico </param>
        /// <param name="valorDefecto"> el valor por defecto si el codigo de entrada no se encuentra</param>
        /// <returns></returns>
        public static string LeerAliasNumero_TO(this Motor motor, string codAliasNumero, string codEntrada, string valorDefecto = null)
        {
            var aliasNumero = motor.HGContexto_TO.AliasNumeroDet_MH.FirstOrDefault(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada);
            return (aliasNumero == null ? valorDefecto : aliasNumero.CODSALIDA);
        }
        
        /// <summary>
        /// Same lookup as LeerAliasNumero_TO, but reads all entries. A duplicate CODENTRADA throws
        /// ArgumentException.
        /// </summary>
        public static Dictionary<string, string> LeerAliasNumeroEF_TO(this Motor motor, string codAliasNumero)
        {
            var aliasNumero = motor.HGContexto_TO.AliasNumeroDet_MH.Where(x => x.CODALIASNUMERO == codAliasNumero).ToList();
            var dicNumero = new Dictionary<string, string>();
            foreach (var alias in aliasNumero ?? new List<FendaNo.Modelo.HG.TO.AliasNumeroDet_MH_TO>())
            {
                dicNumero.Add(alias.CODENTRADA, alias.CODSALIDA);
            }

            return (dicNumero);
        }

        #endregion "Alias Número"

        #region "Entidad"
        /// <summary>
        /// Obtiene el escalar de la actual reconexión
        /// </summary>
        /// <param name="motor"></param>
        /// <returns></returns>
        public static decimal LeerEscalar_TO(this Motor motor, string entidad)
        {
            var escalar = motor.FMContexto.Entidad_MH.FirstOrDefault(x => x.CODCONEXION == entidad);
            return (escalar?.CODENTIDAD ?? 0);
        }
        #endregion "Entidad"

        #region "Mensaje"
        /// <summary>
        /// Leer la configuración del mensaje del proyecto seleccionado
        /// </summary>
        /// <param name="motor"></param>
        /// <param name="codigoMensaje"></param>
        /// <returns></returns>
        public static string LeerMensaje(this Motor motor, string codigoMensaje)
        {
            var mensaje = motor.FMContexto.Mensaje_MH.FirstOrDefault(x => x.CODMENSAJE == codigoMensaje);
            // Returns an empty string only when the code is missing; a row with a null MENSAJE
            // returns null.
            return (mensaje == null ? "" : mensaje.MENSAJE);
        }

        /// <summary>
        /// Returns object, not string. A blank or whitespace message is replaced by valorDefecto.
        /// </summary>
        public static object LeerMensaje(this Motor motor, string codMensaje, string valorDefecto)
        {
            var valor = motor.FMContexto.Mensaje_MH.FirstOrDefault(x => x.CODMENSAJE == codMensaje)?.MENSAJE;
            return (!string.IsNullOrWhiteSpace(valor) ? valor : valorDefecto);
        }

        /// <summary>
        /// Reads from PEPrestacionContexto_TO and throws NullReferenceException when the code does
        /// not exist.
        /// </summary>
        public static string LeerMensaje_TO(this Motor motor, string codigoMensaje)
        {
            var mensaje = motor.PEPrestacionContexto_TO.Mensaje_MH.FirstOrDefault(x => x.CODMENSAJE == codigoMensaje);
            return (mensaje.MENSAJE);
        }
        #endregion "Mensaje"


        #region Secuencias y configuraciones 
        public static string LeerConfiguracion2Ent_TO(this Motor motor, string codConfiguracion, string valorDefecto, string cadenaConexion)
        {
            using (var db = new PEParticularContexto(cadenaConexion, motor.Settings))
            {
                var valor = db.Configuracion2_MH.FirstOrDefault(x => x.CODCONFIGURACION == codConfiguracion);
                return valor?.CONFIGURACION ?? valorDefecto;
            }
        }

        /// <summary>
        /// A missing sequence reads as 0. Convert.ToInt64 rounds to the nearest even number, so 2.5
        /// gives 2 and 3.5 gives 4, and it throws OverflowException outside the long range.
        /// </summary>
        public static long SecuenciaGlobalValor(this Motor motor, string secuencia, string cadenaConexion)
        {
            using (var db = new PEParticularContexto(cadenaConexion, motor.Settings))
            {
                var query = db.SecuenciaGlobal_MH.FirstOrDefault(x => x.CODSECUENCIA == secuencia);
                decimal valor = query?.SECUENCIA ?? decimal.Zero;
                return (System.Convert.ToInt64(valor));
            }
        }
        /// <summary>
        /// Only tipoInsert "I" adds a row. Any other value updates an existing row, and if no row
        /// matches, nothing changes.
        /// </summary>
        public static void InsertarSecuenciaGlobalValor(this Motor motor, string secuencia, decimal valor, string tipoInsert, string cadenaConexion)
        {
            using (var db = new PEParticularContexto(cadenaConexion, motor.Settings))
            {
                if (tipoInsert == "I")
                {
                    EF.PE.PEParticular.SecuenciaGlobal_MH secuence = new EF.PE.PEParticular.SecuenciaGlobal_MH()
                    {
                        CODSECUENCIA = secuencia,
                        SECUENCIA = valor
                    };

                    db.SecuenciaGlobal_MH.Add(secuence);
                }
                else
                {
                    var query = db.SecuenciaGlobal_MH.FirstOrDefault(x => x.CODSECUENCIA == secuencia);
                    if (query != null)
                    {
                        query.SECUENCIA = valor;
                    }
                }

                // Both branches share this single save, which runs before the context is disposed.
                // When no row matched, there is nothing to write.
                db.SaveChanges();
            }
        }
        #endregion
    }
}
