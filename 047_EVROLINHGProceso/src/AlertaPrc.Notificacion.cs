using System;
using System.Data;
using System.Threading.Tasks;
using EVROLIN.HG.BD;

namespace EVROLIN.HG.Proceso
{
    /// <summary>
    /// Pieza de AlertaPrc para las alertas que un proceso dispara en el momento (por ejemplo
    /// REPORTEPROGRAMACION de ProgramacionHorasPrc): lee la alerta y la suscripción de la
    /// entidad, registra la ocurrencia y pone en cola el correo al responsable cuando la
    /// suscripción lo pide.
    /// </summary>
    public partial class AlertaPrc
    {
        /// <summary>True si la última SeleccionarAlertaTL encontró la alerta.</summary>
        public bool ExisteAlerta { get; private set; }

        /// <summary>True si la última SeleccionarSuscripcionTL encontró la suscripción.</summary>
        public bool ExisteSuscripcion { get; private set; }

        public Alerta_MAH SeleccionarAlertaTL(string CodAlerta)
        {
            DataTable dt = LeerTabla("SELECT CODALERTA, ALERTA, CODMODULO, MENSAJE, ACTIVO FROM ALERTA_TH", "CODALERTA", CodAlerta, null, null);
            ExisteAlerta = dt.Rows.Count > 0;
            if (!ExisteAlerta) return null;
            DataRow fila = dt.Rows[0];
            return new Alerta_MAH
            {
                CODALERTA = fila["CODALERTA"].ToString(),
                ALERTA = fila["ALERTA"].ToString(),
                CODMODULO = fila["CODMODULO"].ToString(),
                MENSAJE = fila["MENSAJE"].ToString(),
                ACTIVO = fila["ACTIVO"].ToString()
            };
        }

        public AlertaSuscripcion_MAH SeleccionarSuscripcionTL(string CodConexion, string CodAlerta)
        {
            DataTable dt = LeerTabla("SELECT CODCONEXION, CODALERTA, USUARIORESPONSABLE, ENVIARCORREO, ESNOTIFICACION FROM ALERTASUSCRIPCION_TH", "CODCONEXION", CodConexion, "CODALERTA", CodAlerta);
            ExisteSuscripcion = dt.Rows.Count > 0;
            if (!ExisteSuscripcion) return null;
            DataRow fila = dt.Rows[0];
            return new AlertaSuscripcion_MAH
            {
                CODCONEXION = fila["CODCONEXION"].ToString(),
                CODALERTA = fila["CODALERTA"].ToString(),
                USUARIORESPONSABLE = fila["USUARIORESPONSABLE"].ToString(),
                ENVIARCORREO = fila["ENVIARCORREO"].ToString(),
                ESNOTIFICACION = fila["ESNOTIFICACION"].ToString()
            };
        }

        /// <summary>
        /// Registra la ocurrencia de la alerta y, si la suscripción envía correo, pone en cola
        /// uno al responsable con el nombre de la alerta como asunto y la descripción como cuerpo.
        /// </summary>
        public Task CrearNotificacionAlerta(Motor MotorBD, AlertaProcesar alertaProcesar, string Descripcion)
        {
            using (AlertaBD bdAlertaOcurrencia = new AlertaBD(MotorBD))
            {
                bdAlertaOcurrencia.InsertarAlertaOcurrencia(alertaProcesar.CodAlerta, "N");
                if (alertaProcesar.AlertaSuscripcion_MAH != null && alertaProcesar.AlertaSuscripcion_MAH.ENVIARCORREO == "S")
                {
                    string correo = bdAlertaOcurrencia.ObtenerCorreoElectronico("ALRESPONSABLE", alertaProcesar.CodConexion, alertaProcesar.CodAlerta);
                    if (!string.IsNullOrWhiteSpace(correo))
                    {
                        using (CorreoBD correoBD = new CorreoBD(MotorBD))
                        {
                            string asunto = alertaProcesar.Alerta_MAH == null ? alertaProcesar.CodAlerta : alertaProcesar.Alerta_MAH.ALERTA;
                            correoBD.InsertarCorreo((decimal)MotorBD.ValorSecuenciaGlobal("Correo"), correo, asunto, Descripcion, "T");
                        }
                    }
                }
            }
            return Task.FromResult(0);
        }

        /// <summary>
        /// Filas de la consulta filtradas por una o dos columnas de texto, como parámetros.
        /// </summary>
        private DataTable LeerTabla(string Consulta, string Columna1, string Valor1, string Columna2, string Valor2)
        {
            DataSet dsDatos = new DataSet();
            using (IDbConnection cnConexion = Motor.CrearConnection())
            {
                using (IDbCommand dcComando = Motor.CrearCommand(cnConexion))
                {
                    dcComando.CommandText = Consulta + " WHERE " + Columna1 + " = " + Motor.CrearParam(dcComando, Columna1, Valor1);
                    if (Columna2 != null)
                        dcComando.CommandText += " AND " + Columna2 + " = " + Motor.CrearParam(dcComando, Columna2, Valor2);
                    cnConexion.Open();
                    IDbDataAdapter daDatos = Motor.CrearDataAdapter(dcComando);
                    Motor.CargarDatos(dsDatos, daDatos, "Datos");
                    cnConexion.Close();
                }
            }
            return dsDatos.Tables["Datos"];
        }
    }
}
