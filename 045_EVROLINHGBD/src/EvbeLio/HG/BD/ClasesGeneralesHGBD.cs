/*
 * Looks up descriptive text in a database by a code. Each Valida method, and EmpresaDescripcion,
 * builds a one-column SELECT against one table or view, filters it by the code passed in, and
 * returns the single value read back through Motor.LeerEscalar. All methods share the one
 * connection cnBD that the constructor gets from the engine given to the base class, and each
 * method creates its own command on it. VinculacionActiva is the one method that reads several
 * rows: it opens cnBD itself, collects the rows into a list of number and name pairs, and closes
 * the connection in a finally block.
 */
using EvbeLio.HG.Modelo;
using System;
using System.Collections.Generic;
using System.Data;

namespace EvbeLio.HG.BD
{
    /// <summary>
    /// Derives from EVROLIN.HG.BD.BaseBD, which holds the Motor engine that every method here uses
    /// to create commands and parameters and to run reads.
    /// </summary>
    public class ClasesGeneralesHGBD : EVROLIN.HG.BD.BaseBD
    {
        /// <summary>
        /// Single connection created once in the constructor and reused by every query method;
        /// commands are made fresh on each call, but the connection is never replaced.
        /// </summary>
        private IDbConnection cnBD;
        public ClasesGeneralesHGBD(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
            // Motor is the engine stored by the base class after base(MotorBD) has run, so cnBD
            // comes from the same engine that every later CrearCommand call uses. The connection
            // is only created here, not opened.
            cnBD = Motor.CrearConnection();
        }

        protected override void Dispose(bool disposing)
        {
            // The disposing branch has nothing of its own to release; all cleanup is left to the
            // base Dispose.
            if (disposing)
            {
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Busca el empleado por codigo.
        /// </summary>
        /// <param name="CodEmpleado"></param>
        /// <returns></returns>
        public string ValidaEmpleado(decimal CodEmpleado)
        {
            // The using block disposes the command once the value has been read and returned, even
            // when the read throws.
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                string strEmpleado = "";
                // The text returned by CrearParam, which also receives cmd, the parameter name and
                // the value, ends the WHERE clause. Every lookup below builds its query the same
                // way.
                cmd.CommandText = "Select Empleado From Empleado_VIPP Where CodEmpleado=" + Motor.CrearParam(cmd, "CodEmpleado", CodEmpleado);
                // The (string) cast means the Empleado value must come back as text; a value of
                // any other type would make the cast throw InvalidCastException.
                strEmpleado = (string)Motor.LeerEscalar(cmd, "");
                return strEmpleado;

            }
        }
        /// <summary>
        /// Busca la proyeccion por codigo.
        /// </summary>
        /// <param name="CodProceso"></param>
        /// <returns></returns>
        public string ValidaProyeccion(decimal CodProceso)
        {
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                string strProyeccion = "";
                // CodProceso is matched against CODPROYECCIONPROCESO, and the text returned is the
                // PROYECCIONPROCESO column of that row.
                cmd.CommandText = "Select PROYECCIONPROCESO From PROYECCIONPROCESO_VRCL Where CODPROYECCIONPROCESO=" + Motor.CrearParam(cmd, "CODPROYECCIONPROCESO", CodProceso);
                strProyeccion = (string)Motor.LeerEscalar(cmd, "");
                return strProyeccion;
            }
        }
        /// <summary>
        /// Busca el grado por codigo.
        /// </summary>
        /// <param name="CodProceso"></param>
        /// <returns></returns>
        public string ValidaGrado(string CodProceso)
        {
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                string strProyeccion = "";
                // The code is a string here, unlike the decimal codes of ValidaEmpleado and
                // ValidaProyeccion, and it is handed to CrearParam as it is.
                cmd.CommandText = "Select GRADO From GRADO_TPP Where CODGRADO=" + Motor.CrearParam(cmd, "CODGRADO", CodProceso);
                strProyeccion = (string)Motor.LeerEscalar(cmd, "");
                return strProyeccion;
            }
        }
        /// <summary>
        /// Busca el Usuario por codigo.
        /// </summary>
        /// <param name="Usuario"></param>
        /// <returns></returns>
        public string ValidaUsuario(string Usuario)
        {
            // This command is created without a using block, unlike most lookups in this class.
            IDbCommand cmd = Motor.CrearCommand(cnBD);
            string strProceso = "";
            cmd.CommandText = "SELECT DESCRIPCIONUSUARIO FROM USUARIO_TH WHERE USUARIO=" + Motor.CrearParam(cmd, "Usuario", Usuario);
            strProceso = (string)Motor.LeerEscalar(cmd, "");
            return strProceso;
        }
        /// <summary>
        /// Busca el Usuario Rol por codigo.
        /// </summary>
        /// <param name="Usuario"></param>
        /// <returns></returns>
        public string ValidaUsuarioRol(string Usuario)
        {
            IDbCommand cmd = Motor.CrearCommand(cnBD);
            string Proceso = "";
            // Same column and filter as ValidaUsuario, but read from USUARIOROL_VPP instead of
            // USUARIO_TH.
            cmd.CommandText = "SELECT DESCRIPCIONUSUARIO FROM USUARIOROL_VPP WHERE USUARIO=" + Motor.CrearParam(cmd, "Usuario", Usuario);
            Proceso = (string)Motor.LeerEscalar(cmd, "");
            return Proceso;
        }
        /// <summary>
        /// Busca el Elemento por codigo.
        /// </summary>
        /// <param name="CodElemento"></param>
        /// <returns></returns>
        public string ValidaElemento(decimal CodElemento)
        {
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                string strProyeccion = "";
                // Follows the same scalar pattern as the other lookups; the decimal code goes to
                // CrearParam unchanged, and ELEMENTODOTACION is returned.
                cmd.CommandText = "SELECT ELEMENTODOTACION From ELEMENTODOTACION_TPP Where CODELEMENTODOTACION="+ Motor.CrearParam(cmd, "CodEmpleado", CodElemento);
                strProyeccion = (string)Motor.LeerEscalar(cmd, "");
                return strProyeccion;
            }
        }
        /// <summary>
        /// Busca la Ocurrencia por codigo.
        /// </summary>
        /// <param name="CodOcurrencia"></param>
        /// <returns></returns>
        public string ValidaOcurrencia(decimal CodOcurrencia)
        {
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                string strOcurrencia = "";
                // Selects the code itself, so a match hands back the same code rather than a
                // description. GROUP BY CODOCURRENCIA folds many history rows that share one code
                // into a single row, so the scalar read sees one value.
                cmd.CommandText = "Select CODOCURRENCIA From OCURRENCIAHISTORIA_TEO Where CODOCURRENCIA=" + Motor.CrearParam(cmd, "CODOCURRENCIA", CodOcurrencia) + " GROUP BY CODOCURRENCIA";
                // ToString is used instead of a string cast, so a numeric column value such as 15
                // comes back as "15", where a cast to string would throw.
                strOcurrencia = Motor.LeerEscalar(cmd, "").ToString();
                return strOcurrencia;
            }
        }
        /// <summary>
        /// Busca el Centro de Costo por codigo
        /// </summary>
        /// <param name="CodCentroCosto"></param>
        /// <returns></returns>
        public string ValidaCentroCosto(string CodCentroCosto)
        {
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                string strCentroCosto = "";
                cmd.CommandText = "Select CENTROCOSTO From CENTROCOSTO_TPP Where CODCENTROCOSTO=" + Motor.CrearParam(cmd, "CODCENTROCOSTO", CodCentroCosto);
                strCentroCosto = (string)Motor.LeerEscalar(cmd, "");
                return strCentroCosto;

            }
        }
        /// <summary>
        /// Busca el Area por codigo
        /// </summary>
        /// <param name="CodArea"></param>
        /// <returns></returns>
        public string ValidaArea(string CodArea)
        {
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                string strArea = "";
                cmd.CommandText = "Select AREA From AREA_TPP Where CODAREA=" + Motor.CrearParam(cmd, "CODAREA", CodArea);
                strArea = (string)Motor.LeerEscalar(cmd, "");
                return strArea;

            }
        }
        /// <summary>
        /// Busca la Ciudadpor codigo
        /// </summary>
        /// <param name="CodCiudad"></param>
        /// <returns></returns>
        public string ValidaCiudad(string CodCiudad)
        {
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                string strCiudad = "";
                cmd.CommandText = "Select CIUDAD From CIUDAD_TH Where CODCIUDAD=" + Motor.CrearParam(cmd, "CODCIUDAD", CodCiudad);
                strCiudad = (string)Motor.LeerEscalar(cmd, "");
                return strCiudad;

            }
        }
        /// <summary>
        /// Busca el cargoempresa por codigo
        /// </summary>
        /// <param name="CodCargoEmpresa"></param>
        /// <returns></returns>
        public string ValidaCargoEmpresa(string CodCargoEmpresa)
        {
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                string strCargoempresa = "";
                cmd.CommandText = "Select CARGOEMPRESA FROM CARGOEMPRESA_TPP Where CODCARGOEMPRESA=" + Motor.CrearParam(cmd, "CODCARGOEMPRESA", CodCargoEmpresa);
                strCargoempresa = (string)Motor.LeerEscalar(cmd, "");
                return strCargoempresa;

            }
        }
        /// <summary>
        /// Busca el CARGO por codigo
        /// </summary>
        /// <param name="CodCargo"></param>
        /// <returns></returns>
        public string ValidaCargo(string CodCargo)
        {
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                string strCargo = "";
                cmd.CommandText = "Select CARGO FROM CARGO_TPP Where CODCARGO=" + Motor.CrearParam(cmd, "CODCARGO", CodCargo);
                strCargo = (string)Motor.LeerEscalar(cmd, "");
                return strCargo;

            }
        }
        /// <summary>
        /// Busca la Dependencia por codigo
        /// </summary>
        /// <param name="CodDependencia"></param>
        /// <returns></returns>
        public string ValidaDependencia(string CodDependencia)
        {
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                string strCiudad = "";
                // The column returned is DEPENDENCIAEXT, filtered by CODDEPENDENCIA.
                cmd.CommandText = "Select DEPENDENCIAEXT FROM DEPENDENCIA_VIEO Where CODDEPENDENCIA=" + Motor.CrearParam(cmd, "CODDEPENDENCIA", CodDependencia);
                strCiudad = (string)Motor.LeerEscalar(cmd, "");
                return strCiudad;
            }
        }
        /// <summary>
        /// Busca el CODDDOTACIONENTREGA por codigo
        /// </summary>
        /// <param name="CodDotacionEntrega"></param>
        /// <returns></returns>
        public string ValidaPeriodo(string CodDotacionEntrega)
        {
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                string strMotivoRetiro = "";
                // Returns the delivery code itself when it exists. DISTINCT leaves a single row
                // even if the code repeats in the table.
                cmd.CommandText = "SELECT DISTINCT CODDOTACIONENTREGA FROM DOTACIONENTREGA_TPP WHERE CODDOTACIONENTREGA=" + Motor.CrearParam(cmd, "CODDOTACIONENTREGA", CodDotacionEntrega);
                strMotivoRetiro = (string)Motor.LeerEscalar(cmd, "");
                return strMotivoRetiro;
            }
        }
        /// <summary>
        /// Busca el Grupo por codigo de Grupo
        /// </summary>
        /// <param name="CodGrupo"></param>
        /// <returns></returns>
        public string ValidaGrupo(string CodGrupo)
        {
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                string strGrupo = "";
                // DISTINCT collapses repeated rows for the same CODGRUPO into one GRUPO value
                // before the scalar read.
                cmd.CommandText = "SELECT DISTINCT  GRUPO FROM GRUPO_TAH WHERE CODGRUPO =" + Motor.CrearParam(cmd, "CODGRUPO", CodGrupo);
                strGrupo = (string)Motor.LeerEscalar(cmd, "");
                return strGrupo;
            }
        }
        /// <summary>
        /// Busca el Programa de Horas por codigo de la programacion 
        /// </summary>
        /// <param name="CodProgramacion"></param>
        /// <returns></returns>
        public string ValidarProgramacionHoras(string CodProgramacion)
        {
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                string strProgramacion = "";
                // As in ValidaGrupo, DISTINCT reduces repeated rows for one CODPROGRAMACION to a
                // single PROGRAMACION value.
                cmd.CommandText = "SELECT DISTINCT PROGRAMACION FROM PROGRAMACIONHORAS_TPP WHERE CODPROGRAMACION =" + Motor.CrearParam(cmd, "CODPROGRAMACION", CodProgramacion);
                strProgramacion = (string)Motor.LeerEscalar(cmd, "");
                return strProgramacion;
            }
        }
        /// <summary>
        /// Busca el Horario Normativo por Codigo en la Tabla.
        /// </summary>
        /// <param name="Codigo"></param>
        /// <returns></returns>
        public string ValidaHorarioNormativo(string Codigo)
        {
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                string strHorariolaboral = "";
                // The code is a string matched against CODHORARIONORMATIVO; the HORARIONORMATIVO
                // text is returned.
                cmd.CommandText = "SELECT HORARIONORMATIVO FROM HORARIONORMATIVO_TPP WHERE CODHORARIONORMATIVO = " + Motor.CrearParam(cmd, "CODHORARIONORMATIVO", Codigo);
                strHorariolaboral = (string)Motor.LeerEscalar(cmd, "");
                return strHorariolaboral;
            }
        }
        /// <summary>
        /// Busca la Jornada Laboral por Codigo en la Tabla.
        /// </summary>
        /// <param name="Codigo"></param>
        /// <returns></returns>
        public string ValidaJornadaLaboral(string Codigo)
        {
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                string strVinculacion = "";
                cmd.CommandText = "SELECT JORNADALABORAL FROM JORNADALABORAL_TPP WHERE CODJORNADALABORAL = " + Motor.CrearParam(cmd, "CODJORNADALABORAL", Codigo);
                strVinculacion = (string)Motor.LeerEscalar(cmd, "");
                return strVinculacion;
            }
        }
        /// <summary>
        /// Lists the bindings of one employee as (NUMVINCULACION, VINCULACION) pairs. An employee
        /// with no rows gives an empty list, not null.
        /// </summary>
        public List<Tuple<decimal, string>> VinculacionActiva(decimal CodEmpleado)
        {
            List<Tuple<decimal, string>> result;
            IDbCommand cmd = Motor.CrearCommand(cnBD);
            // "order by 2" sorts by the second selected column, VINCULACION, so the pairs come
            // back in name order and not by number.
            cmd.CommandText = "SELECT NUMVINCULACION, VINCULACION FROM VINCULACION_VIPP WHERE  CODEMPLEADO ="
                + Motor.CrearParam(cmd, "CODEMPLEADO", CodEmpleado) + " order by 2";
            // Opened here, before the reader runs, because this method reads through
            // EjecutarReader rather than LeerEscalar. The finally block closes it again, including
            // when EjecutarReader or the loop throws.
            cnBD.Open();
            try
            {
                IDataReader rdConsulta;
                using (rdConsulta = Motor.EjecutarReader(cmd))
                {
                    // The list is created as soon as the reader exists, so an employee with no
                    // rows still gets an allocated, empty list.
                    result = new List<Tuple<decimal, string>>();
                    while (rdConsulta.Read())
                    {
                        // The (decimal) cast unboxes the column, so NUMVINCULACION must arrive as
                        // a decimal or the cast throws. VINCULACION goes through ToString, which
                        // turns a DBNull into an empty string.
                        result.Add(new Tuple<decimal, string>((decimal)rdConsulta["NUMVINCULACION"], rdConsulta["VINCULACION"].ToString()));
                    }
                }
                rdConsulta.Dispose();
                rdConsulta.Close();

            }
            finally
            {
                // Runs whether or not reading succeeded: it releases the command and closes the
                // shared cnBD before the method returns or its exception propagates.
                cmd.Dispose();
                cnBD.Close();
            }

            // Reached only when the try block completed, so result has always been assigned by
            // this point.
            return result;
        }

       public string EmpresaDescripcion(string Codigo)
        {
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                string strVinculacion = "";
                // Reads the company name from EmpresaDirectorio_TH by CODEMPRESA, with the same
                // scalar pattern and string cast as the Valida methods.
                cmd.CommandText = "Select EMPRESA FROM EmpresaDirectorio_TH Where CODEMPRESA="+ Motor.CrearParam(cmd, "CODEMPRESA", Codigo);
                strVinculacion = (string)Motor.LeerEscalar(cmd, "");
                return strVinculacion;

            }
        }

    }
}
