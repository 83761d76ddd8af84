/*
 * Reads code/description pairs from an arbitrary table on a chosen connection, returning them as a
 * dictionary.
 */
using FendaNo.BD.AH;
using FendaNo.Modelo.AH;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FendaNo.Comun;
using FendaNo.BD;
using FendaNo.Proceso.Particular;

namespace FendaNo.Proceso.AH
{
    public class ListaPrc : BasePrc
    {
        private readonly ListaBD _listaBD;

        public ListaPrc(Motor motor, string codConexion) : base(motor)
        {
            // The connection string is resolved from codConexion once, so every ObtenerLista call
            // on this instance queries that connection.
            string cadenaConexion = Conexion.ObtenerCadenaConexionXConexion(Motor, codConexion);
            _listaBD = new ListaBD(motor, cadenaConexion);
        }

        public async Task<Dictionary<string, string>> ObtenerLista(string tabla, string campoCodigo, string campoDescripcion, string condicion = "")
        {
            return await _listaBD.ObtenerLista(tabla, campoCodigo, campoDescripcion, condicion);
        }
    }
}
