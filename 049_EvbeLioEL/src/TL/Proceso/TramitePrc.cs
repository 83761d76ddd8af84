using System;
using System.Collections.Generic;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.TL.Modelo;

namespace EvbeLio.TL.Proceso
{
    /// <summary>
    /// Proceso de trámites (módulo TL): los trámites de TRAMITE_TTL y sus tipos (TIPOTRAMITE_TTL).
    /// </summary>
    public class TramitePrc : BasePrc
    {
        public TramitePrc(Motor motor) : base(motor)
        {
        }

        /// <summary>
        /// El trámite del código dado, o null si no existe.
        /// </summary>
        public Tramite_MTL Seleccionar(decimal codTramite)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "SELECT CODTRAMITE, CODEMPLEADO, CODTIPOTRAMITE, DATOS FROM TRAMITE_TTL WHERE CODTRAMITE = " + Motor.CrearParam(dc, "CODTRAMITE", codTramite);
                DataTable dt = Motor.CargarDatos(dc);
                if (dt.Rows.Count == 0)
                    return null;
                DataRow fila = dt.Rows[0];
                return new Tramite_MTL()
                {
                    CODTRAMITE = Convert.ToDecimal(fila["CODTRAMITE"]),
                    CODEMPLEADO = Convert.ToDecimal(fila["CODEMPLEADO"]),
                    CODTIPOTRAMITE = Convert.ToDecimal(fila["CODTIPOTRAMITE"]),
                    DATOS = fila["DATOS"] == DBNull.Value ? null : fila["DATOS"].ToString()
                };
            }
        }

        /// <summary>
        /// El tipo de trámite del código dado, o null si no existe.
        /// </summary>
        public TipoTramite_MTL SeleccionarTipoTramite(decimal codTipoTramite)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "SELECT CODTIPOTRAMITE, TIPOTRAMITE, CODTIPOTRAMITEPADRE FROM TIPOTRAMITE_TTL WHERE CODTIPOTRAMITE = " + Motor.CrearParam(dc, "CODTIPOTRAMITE", codTipoTramite);
                List<TipoTramite_MTL> lista = LeerTiposTramite(Motor.CargarDatos(dc));
                return lista.Count == 0 ? null : lista[0];
            }
        }

        /// <summary>
        /// Los tipos de trámite de un nivel (1: los de primer nivel, sin padre; 2: los que tienen padre) y, si se da, de un
        /// padre; con agregarItemTodos, primero el elemento "(todos)" de código 0.
        /// </summary>
        public List<TipoTramite_MTL> ObtenerTipoTramiteLista(bool agregarItemTodos, decimal? nivel, decimal? codTipoTramitePadre = null)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                string sql = "SELECT CODTIPOTRAMITE, TIPOTRAMITE, CODTIPOTRAMITEPADRE FROM TIPOTRAMITE_TTL WHERE 1 = 1";
                if (nivel == 1)
                    sql += " AND CODTIPOTRAMITEPADRE IS NULL";
                else if (nivel == 2)
                    sql += " AND CODTIPOTRAMITEPADRE IS NOT NULL";
                if (codTipoTramitePadre != null)
                    sql += " AND CODTIPOTRAMITEPADRE = " + Motor.CrearParam(dc, "CODTIPOTRAMITEPADRE", codTipoTramitePadre.Value);
                dc.CommandText = sql + " ORDER BY TIPOTRAMITE";
                List<TipoTramite_MTL> lista = LeerTiposTramite(Motor.CargarDatos(dc));
                if (agregarItemTodos)
                    lista.Insert(0, new TipoTramite_MTL() { CODTIPOTRAMITE = 0, TIPOTRAMITE = "(todos)" });
                return lista;
            }
        }

        private static List<TipoTramite_MTL> LeerTiposTramite(DataTable dt)
        {
            List<TipoTramite_MTL> lista = new List<TipoTramite_MTL>();
            foreach (DataRow fila in dt.Rows)
                lista.Add(new TipoTramite_MTL()
                {
                    CODTIPOTRAMITE = Convert.ToDecimal(fila["CODTIPOTRAMITE"]),
                    TIPOTRAMITE = fila["TIPOTRAMITE"].ToString(),
                    CODTIPOTRAMITEPADRE = fila["CODTIPOTRAMITEPADRE"] == DBNull.Value ? (decimal?)null : Convert.ToDecimal(fila["CODTIPOTRAMITEPADRE"])
                });
            return lista;
        }
    }
}
