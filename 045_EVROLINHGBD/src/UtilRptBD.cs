using System;
using System.Data;

namespace EVROLIN.HG.BD
{
    /// <summary>
    /// Utilidades de base de datos que usan los reportes y archivos planos (EvbeLio.Rpt.*):
    /// alias de numeros, cuentas bancarias de la empresa, estado de una nomina y los textos
    /// que cambian segun el motor (prefijo de las funciones y operador de concatenacion).
    /// </summary>
    public class UtilRptBD : BaseBD
    {
        public UtilRptBD(Motor MotorBD) : base(MotorBD)
        {
        }

        /// <summary>
        /// Prefijo de las funciones de la base de datos dentro del SQL: "dbo." en SQL Server, vacio en Oracle.
        /// </summary>
        public string Funcion
        {
            get { return Motor.Sql.Owner(); }
        }

        /// <summary>
        /// Operador de concatenacion de textos del motor: "+" en SQL Server, "||" en Oracle.
        /// </summary>
        public string Concatena
        {
            get { return Motor.Sql.Concat(); }
        }

        /// <summary>
        /// Salida del alias de numero (ALIASNUMERODET_TH) para la entrada dada; vacio si no existe.
        /// </summary>
        public string AliasNumero(string CodAliasNumero, string CodEntrada)
        {
            return AliasNumero(CodAliasNumero, CodEntrada, "");
        }

        /// <summary>
        /// Salida del alias de numero (ALIASNUMERODET_TH) para la entrada dada; ValorDefecto si no existe.
        /// </summary>
        public string AliasNumero(string CodAliasNumero, string CodEntrada, string ValorDefecto)
        {
            return Motor.LeerAliasNumero(CodAliasNumero, CodEntrada, ValorDefecto);
        }

        /// <summary>
        /// Dato de la cuenta de la empresa en el banco (BANCOSEMPRESA_TCL): Opcion 1 da el numero de
        /// la cuenta y Opcion 2 su tipo (A ahorros, C corriente). ValorDefecto si no hay cuenta.
        /// </summary>
        public string CuentaEmpresa(int CodEmpresa, int CodBanco, int Opcion, string ValorDefecto)
        {
            string sCampo = Opcion == 2 ? "TIPOCUENTA" : "CUENTA";
            using (IDbConnection cn = Motor.CrearConnection())
            {
                using (IDbCommand dc = Motor.CrearCommand(cn))
                {
                    dc.CommandText = "SELECT " + sCampo + " FROM BANCOSEMPRESA_TCL" +
                        " WHERE CODEMPRESA = " + Motor.CrearParam(dc, "CodEmpresa", CodEmpresa) +
                        " AND CODBANCO = " + Motor.CrearParam(dc, "CodBanco", CodBanco);
                    return Convert.ToString(Motor.LeerEscalar(dc, ValorDefecto));
                }
            }
        }

        /// <summary>
        /// Estado del proceso de liquidacion de la nomina (PROCESOLIQUIDACION_TCL), por ejemplo
        /// P en proceso o E en simulacion; vacio si la nomina no existe.
        /// </summary>
        public string NominaEstado(string CodNomina)
        {
            using (IDbConnection cn = Motor.CrearConnection())
            {
                using (IDbCommand dc = Motor.CrearCommand(cn))
                {
                    dc.CommandText = "SELECT ESTADO FROM PROCESOLIQUIDACION_TCL WHERE CODNOMINA = " + Motor.CrearParam(dc, "CodNomina", CodNomina);
                    return Convert.ToString(Motor.LeerEscalar(dc, ""));
                }
            }
        }
    }
}
