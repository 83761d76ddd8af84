using System;
using System.Collections.Generic;
using System.Data;

namespace EVROLIN.HG.BD
{
    /// <summary>
    /// Datos de ValidarArchivoPrc: las reglas de cada columna de un archivo plano y la consulta de la regla REFERENCIA.
    /// Ningun archivo nombra la tabla de reglas: ARCHIVOREGLA_TH (CODARCHIVOREGLA = codigo del archivo, p.ej. "MENNOMARC1";
    /// POSICION = columna, desde 1; REGLA = texto de la regla) es un nombre supuesto.
    /// </summary>
    public class ValidarArchivoBD : BaseBD
    {
        public ValidarArchivoBD(Motor MotorBD)
            : base(MotorBD)
        {
        }

        /// <summary>
        /// Texto de la regla de cada posicion de columna (desde 1) del archivo.
        /// </summary>
        public Dictionary<int, string> ObtenerArchivoReglas(string archivo)
        {
            Dictionary<int, string> reglas = new Dictionary<int, string>();
            using (IDbConnection cn = Motor.CrearConnection())
            {
                using (IDbCommand dc = Motor.CrearCommand(cn))
                {
                    dc.CommandText = "SELECT POSICION, REGLA FROM ARCHIVOREGLA_TH" +
                        " WHERE CODARCHIVOREGLA = " + Motor.CrearParam(dc, "CodArchivoRegla", archivo);
                    foreach (DataRow fila in Motor.CargarDatos(dc).Rows)
                        reglas[Convert.ToInt32(fila["POSICION"])] = fila["REGLA"].ToString();
                }
            }
            return reglas;
        }

        /// <summary>
        /// Si la columna de la tabla tiene el valor. Tabla y columna vienen del texto de la regla y el valor ya es el literal
        /// SQL que arma ValidarArchivoPrc (numero, Motor.Sql.Fecha o Motor.Sql.Cadena).
        /// </summary>
        public bool ValidarReferencia(string tabla, string columna, string valor)
        {
            using (IDbConnection cn = Motor.CrearConnection())
            {
                using (IDbCommand dc = Motor.CrearCommand(cn))
                {
                    dc.CommandText = "SELECT COUNT(*) FROM " + tabla + " WHERE " + columna + " = " + valor;
                    return Convert.ToInt32(Motor.LeerEscalar(dc, 0)) > 0;
                }
            }
        }
    }
}
