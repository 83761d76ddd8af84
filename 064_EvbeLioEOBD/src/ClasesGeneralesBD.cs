using System;
using System.Linq;
using System.Data;
using EVROLIN.HG.BD;
using EvbeLio.EO.Modelo;

namespace EvbeLio.EO.BD
{
    /// <summary>
    /// The parameterised lookups open their own connection and dispose of it on leaving the using
    /// block.
    /// </summary>
    public class ClasesGeneralesBD : BaseBD
    {
        public ClasesGeneralesBD(Motor MotorBD)
            : base(MotorBD)
        {
        }

        public string ObtenerNombreEstablecimiento(string CodAlterno)
        {
            string Nombre = "";
            using (IDbConnection connection = Motor.CrearConnection())
            {
                using (IDbCommand commandonom = Motor.CrearCommand(connection))
                {
                    // The name given to CrearParam must match the one later passed to ValorParam.
                    commandonom.CommandText = @"Select Nombre 
                                                    From DUE_Establecimiento 
                                                    Where Codigo= " + Motor.CrearParam(commandonom, "Codigo");
                    Motor.ValorParam(commandonom, "Codigo", CodAlterno);
                    Nombre = Motor.LeerEscalar(commandonom, "").ToString();
                }
            }
            return Nombre;
        }

        public string CalculaLongitudArbolFormato(decimal CodArbolFormato, decimal Nivel)
        {
            string strsql;
            string Longitud = "";

            strsql = "Select Longitud from ArbolFormatoDet_TH where CodArbolFormato=" + CodArbolFormato + " and Nivel=" + Nivel;

            Longitud = Motor.LeerEscalar(strsql, "").ToString();
            return Longitud;
        }

        public string CalculaNivelDependencia(string CodDependencia)
        {
            string strsql;
            string Nivel = "";

            strsql = "Select Nivel from Dependencia_TEO where CodDependencia=" + Motor.Sql.Cadena(CodDependencia);

            Nivel = Motor.LeerEscalar(strsql, "").ToString();
            return Nivel;
        }

        public string CalculaCodArbolFormato(string CodDependencia, decimal Nivel)
        {
            string strsql;
            string CodArbolFormato = "";

            // The joins run from dependency to structure to format tree. The AFD join returns a
            // row only when that tree defines the requested level.
            strsql = "Select A.CodArbolFormato " +
                    " From ArbolFormato_TH A, Dependencia_TEO D, Estructura_TEO  E, ArbolFormatoDet_TH AFD " +
                    " Where E.CodEstructura = D.CodEstructura and E.CodArbolFormato = A.CodArbolFormato and E.CodarbolFormato = AFD.CodArbolFormato and AFD.Nivel = " + Nivel +
                    " and D.CodDependencia = " + Motor.Sql.Cadena(CodDependencia);


            CodArbolFormato = Motor.LeerEscalar(strsql, "").ToString();

            return CodArbolFormato;
        }

        /// <summary>
        /// This reads the same Longitud as CalculaLongitudArbolFormato, but the added join to
        /// ArbolFormato_TH returns a row only when the tree's header row also exists.
        /// </summary>
        public string CalculaLongArbolFormato(decimal CodArbolFormato, decimal Nivel)
        {
            string strsql;
            string Longitud = "";

            strsql = "Select " +
                    " D.Longitud From ArbolFormato_TH A, ArbolFormatoDet_TH D" +
                    " Where A.CodArbolFormato = D.CodArbolFormato" +
                    " and A.CodArbolFormato =" + CodArbolFormato + " and D.Nivel =" + Nivel;

            Longitud = Motor.LeerEscalar(strsql, "").ToString();

            return Longitud;
        }

        /// <summary>
        /// Nombre de la ciudad (Ciudad_TH); vacio si no existe
        /// </summary>
        public string ValidaCiudad(decimal CodCiudad)
        {
            return ObtenerDescripcion("Ciudad_TH", "CodCiudad", CodCiudad.ToString(), "Ciudad");
        }

        /// <summary>
        /// Método genérico para obtener una descripción de cualquier tabla y campo.
        /// </summary>
        /// <param name="tabla">Nombre de la tabla de la cual se obtendrá la descripción</param>
        /// <param name="campoCodigo">Nombre del campo que contiene el código</param>
        /// <param name="valor">Valor del código a buscar</param>
        /// <param name="campoDescripcion">Nombre del campo que contiene la descripción</param>
        /// <param name="condicionAdicional">Condición adicional opcional para la consulta</param>
        /// <returns>La descripción asociada al código, o un string vacío si no se encuentra</returns>
        public string ObtenerDescripcion(string tabla, string campoCodigo, string valor, string campoDescripcion, string condicionAdicional = "")
        {
            // Only valor is bound as a parameter. The table, both column names and
            // condicionAdicional go into the statement text exactly as given.
            using (IDbConnection connection = Motor.CrearConnection())
            {
                using (IDbCommand command = Motor.CrearCommand(connection))
                {
                    // Construir la consulta SQL dinámicamente
                    string strsql = String.Format("SELECT {0} FROM {1} WHERE {2} = {3}", campoDescripcion, tabla, campoCodigo, Motor.CrearParam(command, "Codigo"));

                    // Si hay una condición adicional, añadirla a la consulta
                    if (!string.IsNullOrEmpty(condicionAdicional))
                    {
                        // The condition is appended after AND without parentheses. For example, "A
                        // = 1 OR B = 2" becomes "Codigo = @p AND A = 1 OR B = 2", so the OR branch
                        // is not tied to the code match.
                        strsql += " AND " + condicionAdicional;
                    }

                    command.CommandText = strsql;
                    Motor.ValorParam(command, "Codigo", valor);

                    // Ejecutar la consulta y devolver el resultado
                    return Motor.LeerEscalar(command, string.Empty).ToString();
                }
            }
        }
    }
}
