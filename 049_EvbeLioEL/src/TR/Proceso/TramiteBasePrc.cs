using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.TR.Proceso
{
    /// <summary>
    /// What the request (trámite) processes of module TR share: the Motor, the flag of the second constructor, and queries whose
    /// values go as parameters ({0}, {1}... in the SQL stand for the name/value pairs given).
    /// </summary>
    public abstract class TramiteBasePrc : IDisposable
    {
        protected Motor Motor;
        /// <summary>Given by the callers that may act up to the end of the flow (the second constructor's flag).</summary>
        protected bool AccesoAFinalizacion;

        protected TramiteBasePrc(Motor motor, bool accesoAFinalizacion)
        {
            Motor = motor;
            AccesoAFinalizacion = accesoAFinalizacion;
        }

        /// <summary>A command on the connection whose SQL takes the name/value pairs as parameters ({0}, {1}...); the VT processes use it too.</summary>
        internal static IDbCommand Comando(Motor motor, IDbConnection cn, string sql, object[] parametros)
        {
            IDbCommand dc = motor.CrearCommand(cn);
            object[] nombres = new object[parametros.Length / 2];
            for (int i = 0; i < parametros.Length; i += 2)
                nombres[i / 2] = motor.CrearParam(dc, (string)parametros[i], parametros[i + 1] ?? DBNull.Value);
            dc.CommandText = string.Format(sql, nombres);
            return dc;
        }

        protected DataTable Consultar(string sql, params object[] parametros)
        {
            using (IDbConnection cn = Motor.CrearConnection())
            using (IDbCommand dc = Comando(Motor, cn, sql, parametros))
                return Motor.CargarDatos(dc);
        }

        protected object Escalar(string sql, object valorDefecto, params object[] parametros)
        {
            using (IDbConnection cn = Motor.CrearConnection())
            using (IDbCommand dc = Comando(Motor, cn, sql, parametros))
                return Motor.LeerEscalar(dc, valorDefecto);
        }

        protected int Ejecutar(string sql, params object[] parametros)
        {
            using (IDbConnection cn = Motor.CrearConnection())
            using (IDbCommand dc = Comando(Motor, cn, sql, parametros))
                return Motor.EjecutarNoQuery(dc);
        }

        public void Dispose()
        {
        }
    }
}
