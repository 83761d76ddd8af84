/*
 * Reads and updates employee evaluation data for a bulk grade load. The constructor builds five
 * update commands whose text carries named parameters. Each Actualizar method fills one of those
 * commands by name and runs it through the Motor, so every call reuses the same command object and
 * overwrites its parameter values. The Existe, Obtiene, Get and Consultar methods build SQL text
 * from numeric keys and read a single scalar, and most of them treat an empty result as "not
 * found" or 0. AbrirArchivoGuia runs one of two report queries on its own connection and writes
 * each row as a semicolon-separated line to a text file whose path it returns.
 */
using EvbeLio.ED.Modelo;
using System;
using System.Data;
using System.IO;
using System.Text;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// Data-access class built on BaseBD; every query and update goes through the Motor that is
    /// passed to the constructor.
    /// </summary>
    public class EvaluacionEmpleadoElementoCargueMasivoBD : EVROLIN.HG.BD.BaseBD
    {
        #region Variables
        /// <summary>
        /// Clears the 'CM' marker from observaciones in EvalEmpleadoCompromiso_TED; it has no
        /// parameters and is run by ActualizarObservaciones.
        /// </summary>
        private IDbCommand dcUpdObsCompromisos;
        /// <summary>
        /// Same marker reset as dcUpdObsCompromisos, applied to EvaluacionEmpleadoElemento_TED.
        /// </summary>
        private IDbCommand dcUpdObsCompetencias;
        /// <summary>
        /// Parameterized update of calificacion for one compromiso row, keyed by evaluation,
        /// employee, sequence and CodCompromiso.
        /// </summary>
        private IDbCommand dcUpdCalCompromisos;
        /// <summary>
        /// Parameterized update of calificacion and CalificacionPonderada for one element row,
        /// keyed by evaluation, employee, sequence, attribute and element.
        /// </summary>
        private IDbCommand dcUpdCalCompetencias;
        /// <summary>
        /// Parameterized update of CalificacionFinal for one EvaluacionEmpleado2_TED row.
        /// </summary>
        private IDbCommand dcUpdCalFinalEE;
        /// <summary>
        /// Connection the five commands were created on. AbrirArchivoGuia also assigns a connection
        /// of its own to this field inside a using block.
        /// </summary>
        private IDbConnection cnBD;
        #endregion Variables

        #region Constructores
        public EvaluacionEmpleadoElementoCargueMasivoBD(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
            // The constructor creates the connection but does not open it. All five commands are
            // bound to it.
            cnBD = this.Motor.CrearConnection();
            this.dcUpdObsCompromisos = this.Motor.CrearCommand(cnBD);
            this.dcUpdObsCompetencias = this.Motor.CrearCommand(cnBD);
            this.dcUpdCalCompromisos = this.Motor.CrearCommand(cnBD);
            this.dcUpdCalCompetencias = this.Motor.CrearCommand(cnBD);
            this.dcUpdCalFinalEE = this.Motor.CrearCommand(cnBD);

            // Rows whose observaciones equal 'CM' are set to a single space. The three-key Existe
            // overloads skip 'CM' rows, so running this changes what those checks return.
            this.dcUpdObsCompromisos.CommandText = "Update EvalEmpleadoCompromiso_TED set observaciones=' ' where observaciones='CM'";
            this.dcUpdObsCompetencias.CommandText = "Update EvaluacionEmpleadoElemento_TED set observaciones=' ' where observaciones='CM'";
            // Each CrearParam result is spliced into the text where its parameter belongs.
            // ValorParam later assigns the value under the same name, so the names here and in
            // ActualizarCalCompromisos must match exactly.
            this.dcUpdCalCompromisos.CommandText = "Update EvalEmpleadoCompromiso_TED set calificacion=" + Motor.CrearParam(this.dcUpdCalCompromisos, "Calificacion") + " where CodEvaluacion=" + Motor.CrearParam(this.dcUpdCalCompromisos, "CodEvaluacion") + " And CodEmpleado=" + Motor.CrearParam(this.dcUpdCalCompromisos, "CodEmpleado") + " And Secuencia=" + Motor.CrearParam(this.dcUpdCalCompromisos, "Secuencia") + " And CodCompromiso=" + Motor.CrearParam(this.dcUpdCalCompromisos, "CodCompromiso");
            // This statement writes two values, the grade and the weighted grade. Its key has five
            // columns, two more than the final-grade command.
            this.dcUpdCalCompetencias.CommandText = "Update EvaluacionEmpleadoElemento_TED set calificacion=" + Motor.CrearParam(this.dcUpdCalCompetencias, "Calificacion") + ", CalificacionPonderada=" + Motor.CrearParam(this.dcUpdCalCompetencias, "CalificacionPonderada") + " where CodEvaluacion=" + Motor.CrearParam(this.dcUpdCalCompetencias, "CodEvaluacion") + " And CodEmpleado=" + Motor.CrearParam(this.dcUpdCalCompetencias, "CodEmpleado") + " And Secuencia=" + Motor.CrearParam(this.dcUpdCalCompetencias, "Secuencia") + " And CodAtributo=" + Motor.CrearParam(this.dcUpdCalCompetencias, "CodAtributo") + " And CodElemento=" + Motor.CrearParam(this.dcUpdCalCompetencias, "CodElemento");
            // Only the final grade changes. The key is the same evaluation, employee and sequence
            // triple that ExisteEvaluacionEmpleado checks.
            this.dcUpdCalFinalEE.CommandText = "Update EvaluacionEmpleado2_TED Set CalificacionFinal=" + Motor.CrearParam(this.dcUpdCalFinalEE, "CalificacionFinal") + " Where CodEvaluacion=" + Motor.CrearParam(this.dcUpdCalFinalEE, "CodEvaluacion") + " And CodEmpleado=" + Motor.CrearParam(this.dcUpdCalFinalEE, "CodEmpleado") + " And Secuencia=" + Motor.CrearParam(this.dcUpdCalFinalEE, "Secuencia");
        }         
        #endregion Constructores

        #region Destructores
        /// <summary>
        /// Disposes the connection and then each command, but only when called with disposing true.
        /// The fields are set to null in both cases, and the base class is disposed last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.cnBD.Dispose();
                this.dcUpdObsCompromisos.Dispose();
                this.dcUpdObsCompetencias.Dispose();
                this.dcUpdCalCompromisos.Dispose();
                this.dcUpdCalCompetencias.Dispose();
                this.dcUpdCalFinalEE.Dispose();
            }
            this.cnBD = null;
            this.dcUpdObsCompromisos = null;
            this.dcUpdObsCompetencias = null;
            this.dcUpdCalCompromisos = null;
            this.dcUpdCalCompetencias = null;
            this.dcUpdCalFinalEE = null;
            base.Dispose(disposing);
        }
        #endregion

        #region Metodos Generados

        #region EvaluacionEmpleadoElementoCargueMasivo
        /// <summary>
        /// Sets all five parameters and then runs the update. The grade is written as given, with
        /// no range check. If no row matches the key, the update changes nothing.
        /// </summary>
        public void ActualizarCalCompromisos(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, decimal CodCompromiso, decimal Calificacion)
        {
            this.Motor.ValorParam(this.dcUpdCalCompromisos, "CodEvaluacion", CodEvaluacion);
            this.Motor.ValorParam(this.dcUpdCalCompromisos, "CodEmpleado", CodEmpleado);
            this.Motor.ValorParam(this.dcUpdCalCompromisos, "Secuencia", Secuencia);
            this.Motor.ValorParam(this.dcUpdCalCompromisos, "CodCompromiso", CodCompromiso);
            this.Motor.ValorParam(this.dcUpdCalCompromisos, "Calificacion", Calificacion);
            this.Motor.EjecutarNoQuery(this.dcUpdCalCompromisos);
        }

        /// <summary>
        /// The weighted grade comes from the caller and is not computed here. A caller could derive
        /// it from GetPuntajeCompetencia, but this method does not read any stored value.
        /// </summary>
        public void ActualizarCalCompetencias(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, decimal CodAtributo, decimal CodElemento, decimal Calificacion, decimal CalificacionPonderada)
        {
            this.Motor.ValorParam(this.dcUpdCalCompetencias, "CodEvaluacion", CodEvaluacion);
            this.Motor.ValorParam(this.dcUpdCalCompetencias, "CodEmpleado", CodEmpleado);
            this.Motor.ValorParam(this.dcUpdCalCompetencias, "Secuencia", Secuencia);
            this.Motor.ValorParam(this.dcUpdCalCompetencias, "CodAtributo", CodAtributo);
            this.Motor.ValorParam(this.dcUpdCalCompetencias, "CodElemento", CodElemento);
            this.Motor.ValorParam(this.dcUpdCalCompetencias, "Calificacion", Calificacion);
            this.Motor.ValorParam(this.dcUpdCalCompetencias, "CalificacionPonderada", CalificacionPonderada);
            this.Motor.EjecutarNoQuery(this.dcUpdCalCompetencias);
        }

        /// <summary>
        /// Runs the compromiso reset first, then the element reset. Both affect every row marked
        /// 'CM' across the whole table, not just one evaluation.
        /// </summary>
        public void ActualizarObservaciones()
        {
            this.Motor.EjecutarNoQuery(this.dcUpdObsCompromisos);
            this.Motor.EjecutarNoQuery(this.dcUpdObsCompetencias);
        }

        public void ActualizarCalFinalEE(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, decimal CalificacionFinal)
        {
            this.Motor.ValorParam(this.dcUpdCalFinalEE, "CodEvaluacion", CodEvaluacion);
            this.Motor.ValorParam(this.dcUpdCalFinalEE, "CodEmpleado", CodEmpleado);
            this.Motor.ValorParam(this.dcUpdCalFinalEE, "Secuencia", Secuencia);
            this.Motor.ValorParam(this.dcUpdCalFinalEE, "CalificacionFinal", CalificacionFinal);
            this.Motor.EjecutarNoQuery(this.dcUpdCalFinalEE);
        }

        /// <summary>
        /// Looks only at evaluations whose estado is 'A'. An empty scalar returns 0. Any other text
        /// goes through decimal.Parse, which throws if the text is not numeric.
        /// </summary>
        public decimal ObtieneClaseEvaluacion(decimal CodEvaluacion)
        {
            string sql = "Select CodEvaluacionClase from Evaluacion_TED where estado='A' and CodEvaluacion=" + Motor.Sql.Numero(CodEvaluacion.ToString());
            string sCod = this.Motor.LeerEscalar(sql, "").ToString();
            if (sCod == "")
                return 0;
            else
                return decimal.Parse(sCod);
        }

        /// <summary>
        /// Returns true when the scalar read for the evaluation, employee and sequence triple is
        /// non-empty, and false otherwise.
        /// </summary>
        public bool ExisteEvaluacionEmpleado(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia)
        {
            string sql = "Select CodEmpleado from EvaluacionEmpleado2_TED where CodEvaluacion=" + Motor.Sql.Numero(CodEvaluacion.ToString()) + " and Codempleado=" + Motor.Sql.Numero(CodEmpleado.ToString()) + " and Secuencia=" + Motor.Sql.Numero(Secuencia.ToString());
            string sCod = this.Motor.LeerEscalar(sql, "").ToString();
            if (sCod == "")
                return false;
            else
                return true;
        }

        /// <summary>
        /// Ignores rows marked 'CM'. Under SQL NOT IN, rows whose observaciones is NULL are ignored
        /// as well. So this answers whether the employee has compromisos that are not marked 'CM'.
        /// </summary>
        public bool ExisteEvaluacionEmpleadoCompromiso(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia)
        {
            string sql = "select codempleado from evalempleadocompromiso_ted where codevaluacion=" + Motor.Sql.Numero(CodEvaluacion.ToString()) + " and codempleado=" + Motor.Sql.Numero(CodEmpleado.ToString()) + " and secuencia=" + Motor.Sql.Numero(Secuencia.ToString()) + " and observaciones not in('CM')";
            string sCod = this.Motor.LeerEscalar(sql, "").ToString();
            if (sCod == "")
                return false;
            else
                return true;
        }
        
        /// <summary>
        /// Unlike the three-key overload, this one has no observaciones filter, so a row marked
        /// 'CM' still counts as existing.
        /// </summary>
        public bool ExisteEvaluacionEmpleadoCompromiso(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, decimal CodCompromiso)
        {
            string sql = "select codempleado from evalempleadocompromiso_ted where codevaluacion=" + Motor.Sql.Numero(CodEvaluacion.ToString()) + " and codempleado=" + Motor.Sql.Numero(CodEmpleado.ToString()) + " and secuencia=" + Motor.Sql.Numero(Secuencia.ToString()) + " and codcompromiso=" + Motor.Sql.Numero(CodCompromiso.ToString());
            string sCod = this.Motor.LeerEscalar(sql, "").ToString();
            if (sCod == "")
                return false;
            else
                return true;
        }

        /// <summary>
        /// Element-table counterpart of the three-key compromiso check. Rows marked 'CM' and rows
        /// with NULL observaciones are left out.
        /// </summary>
        public bool ExisteEvaluacionEmpleadoCompetencia(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia)
        {
            string sql = "select codempleado from evaluacionempleadoelemento_ted where codevaluacion=" + Motor.Sql.Numero(CodEvaluacion.ToString()) + " and codempleado=" + Motor.Sql.Numero(CodEmpleado.ToString()) + " and secuencia=" + Motor.Sql.Numero(Secuencia.ToString()) + " and observaciones not in('CM')";
            string sCod = this.Motor.LeerEscalar(sql, "").ToString();
            if (sCod == "")
                return false;
            else
                return true;
        }

        /// <summary>
        /// Checks for one specific element row of an attribute, whatever its observaciones value.
        /// </summary>
        public bool ExisteEvaluacionEmpleadoCompetencia(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, decimal CodAtributo, decimal CodElemento)
        {
            string sql = "select codempleado from evaluacionempleadoelemento_ted where codevaluacion=" + Motor.Sql.Numero(CodEvaluacion.ToString()) + " and codempleado=" + Motor.Sql.Numero(CodEmpleado.ToString()) + " and secuencia=" + Motor.Sql.Numero(Secuencia.ToString()) + " and codatributo=" + Motor.Sql.Numero(CodAtributo.ToString()) + " and codelemento=" + Motor.Sql.Numero(CodElemento.ToString());
            string sCod = this.Motor.LeerEscalar(sql, "").ToString();
            if (sCod == "")
                return false;
            else
                return true;
        }

        /// <summary>
        /// Returns true when the compromiso type code exists in compromisotipo_ted.
        /// </summary>
        public bool ExisteCompromisoTipo(decimal CodCompromisoTipo)
        {
            string sql = "select ct.codcompromisotipo from compromisotipo_ted ct where ct.codcompromisotipo=" + Motor.Sql.Numero(CodCompromisoTipo.ToString());
            string sCod = this.Motor.LeerEscalar(sql, "").ToString();
            if (sCod == "")
                return false;
            else
                return true;
        }

        /// <summary>
        /// Joins the compromiso type to compromisoatributotipo_ted and then to atributo_teo through
        /// codatributotipo. It is true only when the attribute's type is linked to this compromiso
        /// type.
        /// </summary>
        public bool ExisteCompromisoTipo_Atributo(decimal CodCompromisoTipo,decimal CodAtributo)
        {
            string sql = "select ct.codcompromisotipo from compromisotipo_ted ct,compromisoatributotipo_ted cat,atributo_teo a where cat.codcompromisotipo=ct.codcompromisotipo and cat.codatributotipo=a.codatributotipo and ct.codcompromisotipo=" + Motor.Sql.Numero(CodCompromisoTipo.ToString()) + " and a.codatributo=" + Motor.Sql.Numero(CodAtributo.ToString());
            string sCod = this.Motor.LeerEscalar(sql, "").ToString();
            if (sCod == "")
                return false;
            else
                return true;
        }

        /// <summary>
        /// True when the attribute exists and belongs to the given attribute type.
        /// </summary>
        public bool ExisteAtributoTipo_Atributo(decimal CodAtributoTipo, decimal CodAtributo)
        {
            string sql = "select codatributo from atributo_teo where codatributo=" + Motor.Sql.Numero(CodAtributo.ToString()) + " and codatributotipo=" + Motor.Sql.Numero(CodAtributoTipo.ToString());
            string sCod = this.Motor.LeerEscalar(sql, "").ToString();
            if (sCod == "")
                return false;
            else
                return true;
        }

        public bool ExisteAtributo(decimal CodAtributo)
        {
            // Checks only that the attribute code exists, with no condition on its type.
            string sql = "select codatributo from atributo_teo where codatributo=" + Motor.Sql.Numero(CodAtributo.ToString());
            string sCod = this.Motor.LeerEscalar(sql, "").ToString();
            if (sCod == "")
                return false;
            else
                return true;
        }

        /// <summary>
        /// Passes 0 as LeerEscalar's second argument and parses the result directly, so there is no
        /// empty-result branch as in the Existe methods. The stored puntaje is returned unchanged.
        /// </summary>
        public decimal GetPuntajeCompetencia(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia, decimal dCodAtributo, decimal dCodElemento)
        {
            string sql = "select puntaje from evaluacionempleadoelemento_ted where codevaluacion=" + Motor.Sql.Numero(dCodEvaluacion.ToString()) + " and codempleado=" + Motor.Sql.Numero(dCodEmpleado.ToString()) + " and secuencia=" + Motor.Sql.Numero(dSecuencia.ToString()) + " and codatributo=" + Motor.Sql.Numero(dCodAtributo.ToString()) + " and codelemento=" + Motor.Sql.Numero(dCodElemento.ToString());
            decimal dPuntaje = decimal.Parse(this.Motor.LeerEscalar(sql, 0).ToString());
            return dPuntaje;
        }

        public decimal GetCodAtributoTipoCompetencia(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia, decimal dCodAtributo)
        {
            // Reads the attribute type recorded on the employee's evaluation attribute row, not
            // the one in atributo_teo, and parses it the same way as GetPuntajeCompetencia.
            string sql = "select codatributotipo from evaluacionempleadoatributo_ted where codevaluacion=" + Motor.Sql.Numero(dCodEvaluacion.ToString()) + " and codempleado=" + Motor.Sql.Numero(dCodEmpleado.ToString()) + " and secuencia=" + Motor.Sql.Numero(dSecuencia.ToString()) + " and codatributo=" + Motor.Sql.Numero(dCodAtributo.ToString());
            decimal dCodAtributoTipo = decimal.Parse(this.Motor.LeerEscalar(sql, 0).ToString());
            return dCodAtributoTipo;
        }

        /// <summary>
        /// sDestino is joined directly to the file name, so it must end with a path separator. For
        /// example, "out/" gives "out/ArchivoGuia.txt". File.CreateText overwrites any existing
        /// file at that path.
        /// </summary>
        public string AbrirArchivoGuia(string sCaso, string sCodEvaluacion, string sCodEmpleado, string sDestino)
        {
            string sql = "";
            IDbCommand comando;
            IDataReader dr;
            StreamWriter flags = System.IO.File.CreateText(sDestino + "ArchivoGuia.txt");

            if (sCaso == "I")
            {
                // Case "I" lists evaluation, employee and sequence rows of active evaluations that
                // have no rows yet in either the attribute table or the compromiso table. Each row
                // has six columns. Because the query already ends inside a WHERE clause, the
                // optional filters can be appended with "and".
                sql = "select e.codevaluacion, e.evaluacion, ee.secuencia, ee.fechaini, ev.codempleado, empleado from evaluacion_ted e, evaluacionempleado2_ted ee, empleado_vipp ev where ee.codevaluacion=e.codevaluacion and ev.codempleado=ee.codempleado and e.estado='A' and not exists( select eea.codempleado from evaluacionempleadoatributo_ted eea where eea.codevaluacion=ee.codevaluacion and eea.codempleado=ee.codempleado and eea.secuencia=ee.secuencia union select eea.codempleado from evalempleadocompromiso_ted eea where eea.codevaluacion=ee.codevaluacion and eea.codempleado=ee.codempleado and eea.secuencia=ee.secuencia)";
                // An empty string skips the filter. A non-empty value is passed to
                // Motor.Sql.Numero before it is appended to the SQL.
                if (sCodEvaluacion != "")
                    sql += " and e.codevaluacion=" + Motor.Sql.Numero(sCodEvaluacion);
                if (sCodEmpleado != "")
                    sql += " and ev.codempleado=" + Motor.Sql.Numero(sCodEmpleado);
                // Sorting by evaluation, employee and sequence groups each employee's lines
                // together in the file.
                sql += " order by e.codevaluacion,ev.codempleado,ee.secuencia";
            }
            else
            {
                // Any other case unions element rows, joined through their attribute row, with
                // compromiso rows into twelve columns. In the compromiso branch,
                // codcompromisotipo, compromiso and codcompromiso fill the positions of the
                // attribute type, element and element code. The outer "not in(0)" condition gives
                // the filters a WHERE clause to join with "and".
                sql = "select * from( select e.codevaluacion, e.evaluacion, ee.secuencia, ee.fechaini, ev.codempleado, empleado, eea.codatributotipo, eee.codatributo, eee.elemento, eee.codelemento, eee.puntaje, eee.calificacion from evaluacion_ted e, evaluacionempleado2_ted ee, empleado_vipp ev, evaluacionempleadoatributo_ted eea, evaluacionempleadoelemento_ted eee where ee.codevaluacion=e.codevaluacion and ev.codempleado=ee.codempleado and e.estado='A' and eea.codevaluacion=ee.codevaluacion and eea.codempleado=ee.codempleado and eea.secuencia=ee.secuencia and eee.codevaluacion=eea.codevaluacion and eee.codempleado=eea.codempleado and eee.secuencia=eea.secuencia and eee.codatributo=eea.codatributo union select e.codevaluacion, e.evaluacion, ee.secuencia, ee.fechaini, ev.codempleado, empleado, eea.codcompromisotipo, eea.codatributo, eea.compromiso, eea.codcompromiso, eea.puntaje, eea.calificacion from evaluacion_ted e, evaluacionempleado2_ted ee, empleado_vipp ev, evalempleadocompromiso_ted eea where ee.codevaluacion=e.codevaluacion and ev.codempleado=ee.codempleado and e.estado='A' and eea.codevaluacion=ee.codevaluacion and eea.codempleado=ee.codempleado and eea.secuencia=ee.secuencia) where codevaluacion not in(0)";
                if (sCodEvaluacion != "")
                    sql += " and codevaluacion=" + Motor.Sql.Numero(sCodEvaluacion);
                if (sCodEmpleado != "")
                    sql += " and codempleado=" + Motor.Sql.Numero(sCodEmpleado);
                // The sort uses the derived table's column names because the union's aliases are
                // no longer visible here.
                sql += " order by codevaluacion,codempleado,secuencia";
            }

            StringBuilder texto;

            // Opens a fresh connection for the report, stores it in cnBD as well, and disposes it
            // when the block ends.
            using (IDbConnection conexion = this.cnBD = this.Motor.CrearConnection())
            {
                this.cnBD.Open();
                using (comando = this.Motor.CrearCommand(cnBD))
                {
                    comando.CommandText = sql;

                    using (dr = comando.ExecuteReader())
                    {
                        // The first Read separates an empty result, which writes a single message
                        // line, from the normal case of writing every row.
                        if (dr.Read())
                        {
                            texto = new StringBuilder();
                            texto.Append(dr.GetValue(0) + ";");
                            texto.Append(dr.GetValue(1) + ";");
                            texto.Append(dr.GetValue(2) + ";");
                            // The start date is converted to text, parsed again, and written as a
                            // short date in the current culture. A value that cannot be parsed
                            // this way makes DateTime.Parse throw.
                            texto.Append(DateTime.Parse(dr.GetValue(3).ToString()).ToShortDateString() + ";");
                            texto.Append(dr.GetValue(4) + ";");
                            // Case "I" lines end after the sixth field with no trailing semicolon,
                            // for example "5;Name;1;date;100;Employee". Other lines have twelve
                            // fields.
                            if (sCaso == "I")
                            {
                                texto.Append(dr.GetValue(5));
                            }
                            else
                            {
                                texto.Append(dr.GetValue(5) + ";");
                                texto.Append(dr.GetValue(6) + ";");
                                texto.Append(dr.GetValue(7) + ";");
                                texto.Append(dr.GetValue(8) + ";");
                                texto.Append(dr.GetValue(9) + ";");
                                texto.Append(dr.GetValue(10) + ";");
                                texto.Append(dr.GetValue(11));
                            }
                            flags.WriteLine(texto);
                            // Writes the remaining rows in the same format as the first one.
                            while (dr.Read())
                            {
                                texto = new StringBuilder();
                                texto.Append(dr.GetValue(0) + ";");
                                texto.Append(dr.GetValue(1) + ";");
                                texto.Append(dr.GetValue(2) + ";");
                                texto.Append(DateTime.Parse(dr.GetValue(3).ToString()).ToShortDateString() + ";");
                                texto.Append(dr.GetValue(4) + ";");
                                if (sCaso == "I")
                                {
                                    texto.Append(dr.GetValue(5));
                                }
                                else
                                {
                                    texto.Append(dr.GetValue(5) + ";");
                                    texto.Append(dr.GetValue(6) + ";");
                                    texto.Append(dr.GetValue(7) + ";");
                                    texto.Append(dr.GetValue(8) + ";");
                                    texto.Append(dr.GetValue(9) + ";");
                                    texto.Append(dr.GetValue(10) + ";");
                                    texto.Append(dr.GetValue(11));
                                }

                                flags.WriteLine(texto);
                            }
                        }
                        else
                        {
                            texto = new StringBuilder();
                            texto.Append("No existe ningun registro para las especificaciones dadas");
                            flags.WriteLine(texto);
                        }

                        // The writer is closed only after every row has been written, so the
                        // file's contents are flushed before the path is returned.
                        flags.Close();

                        return sDestino + "ArchivoGuia.txt";
                    }
                }
            }
        }

        public decimal ConsultarCodEvaluacion(decimal CodEvaluacion)
        {
            // GROUP BY reduces all element rows of the evaluation to one row. The method returns
            // the code itself when any element row exists for it, and 0 otherwise.
            string sqlConsultarCodEvaluacion = "SELECT CODEVALUACION FROM EVALUACIONEMPLEADOELEMENTO_TED WHERE CODEVALUACION=" + Motor.Sql.Numero(CodEvaluacion.ToString()) + " GROUP BY CODEVALUACION";

            string sresultado = this.Motor.LeerEscalar(sqlConsultarCodEvaluacion, "").ToString();
            if (sresultado == "")
                return 0;
            else
                return Convert.ToDecimal(sresultado);
        }
        
        public decimal ConsultarCodEmpleado(decimal CodEmpleado)
        {
            // Same pattern keyed on the employee alone, across every evaluation in the element
            // table.
            string sqlConsultarCodEmpleado = "SELECT CODEMPLEADO FROM EVALUACIONEMPLEADOELEMENTO_TED WHERE CODEMPLEADO=" + Motor.Sql.Numero(CodEmpleado.ToString()) + " GROUP BY CODEMPLEADO";

            string sresultado = this.Motor.LeerEscalar(sqlConsultarCodEmpleado, "").ToString();
            if (sresultado == "")
                return 0;
            else
                return Convert.ToDecimal(sresultado);
        }

        public decimal ConsultarCodAtributo(decimal CodAtributo)
        {
            // Same pattern keyed on the attribute alone, across every evaluation and employee.
            string sqlConsultarCodAtributo = "SELECT CODATRIBUTO FROM EVALUACIONEMPLEADOELEMENTO_TED WHERE CODATRIBUTO=" + Motor.Sql.Numero(CodAtributo.ToString()) + " GROUP BY CODATRIBUTO";

            string sresultado = this.Motor.LeerEscalar(sqlConsultarCodAtributo, "").ToString();
            if (sresultado == "")
                return 0;
            else
                return Convert.ToDecimal(sresultado);
        }

        public decimal ConsultarCompetencia(decimal CodEvaluacion, decimal CodEmpleado, decimal CodAtributo)
        {
            // "1=1" lets each condition start with AND. The method returns CodAtributo when the
            // employee has at least one element for that attribute in the evaluation, and 0
            // otherwise.
            string sqlConsultarCompetencia = "SELECT CODATRIBUTO FROM EVALUACIONEMPLEADOELEMENTO_TED WHERE 1=1 AND CODEMPLEADO=" + Motor.Sql.Numero(CodEmpleado.ToString()) + " AND CODATRIBUTO=" + Motor.Sql.Numero(CodAtributo.ToString()) + " AND CODEVALUACION=" + Motor.Sql.Numero(CodEvaluacion.ToString());

            string sresultado = this.Motor.LeerEscalar(sqlConsultarCompetencia, "").ToString();
            if (sresultado == "")
                return 0;
            else
                return Convert.ToDecimal(sresultado);
        }
        #endregion EvaluacionEmpleadoElementoCargueMasivo

        #endregion Metodos Generados

    }
}
