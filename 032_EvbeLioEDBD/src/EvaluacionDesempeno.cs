/*
 * Reads evaluation-catalog codes from the database, joins each result set into a comma-separated
 * string, and also counts the days between two dates. Every query method follows the same path: it
 * replaces DtsDatos, sets the text of the shared dcSel command, builds a fresh adapter for it with
 * Motor.CrearDataAdapter, loads through Motor.CargarDatos and passes the data set to Get_TiposEva,
 * which joins column 0 of the first table. dcSel, AdapterSql, DtsDatos and the result fields are
 * instance state, so each call overwrites what the previous call left. Failures are written to the
 * console and come back as "" or 0 instead of being thrown.
 */
using System;
using System.Data;

using System.Data.SqlClient;

using System.Data.SqlTypes;

using EVROLIN.HG.BD;

using EvbeLio.ED.Modelo;



namespace EvbeLio.ED.BD

{

	public class EvaluacionDesempeno:BaseBD

    {

		IDbCommand dcIns;

		IDbCommand dcUpd;

		IDbCommand dcDel;

		IDbCommand dcSel;

		IDbConnection cnBD;

		IDbDataAdapter AdapterSql;



		IDbCommand dcSelFiltro;

		IDbDataAdapter daFiltro;

 

        DataSet DtsDatos = new DataSet("Consulta");

        /// <summary>
        /// Holds the last joined result of Get_TiposEva as well as the results of
        /// Get_TiposEvaluacion and Get_TipoEvaluacionTED, so every query method changes it.
        /// </summary>
        string TiposEvalucion;

        string AtributosCompromiso;

        string MotivoEvaluacion;



		/// <summary>
		/// Creates one connection and one select command bound to it; the query methods later
		/// change only the text and parameters of dcSel.
		/// </summary>
		public EvaluacionDesempeno(Motor MotorBD) : base(MotorBD)

		{

			cnBD = Motor.CrearConnection();



			

	        dcSel=Motor.CrearCommand(cnBD);            

			AdapterSql=Motor.CrearDataAdapter(dcSel);



		}





        public string Get_AtributosCompromiso(int CodigoCompromiso)
        {

            try
            {

                DtsDatos = new DataSet();
                // The code is written straight into the SQL text, so CodigoCompromiso 4 gives the
                // filter CODCOMPROMISOTIPO = 4, and each matching CODATRIBUTOTIPO becomes one item
                // of the returned list.
                dcSel.CommandText = "select CODATRIBUTOTIPO from  COMPROMISOATRIBUTOTIPO_TED  where CODCOMPROMISOTIPO = " + CodigoCompromiso.ToString();

                AdapterSql = Motor.CrearDataAdapter(dcSel);

                Motor.CargarDatos(DtsDatos, AdapterSql, "ConsultaAtributos");				

				AtributosCompromiso=Get_TiposEva(DtsDatos);
                

            }
			 catch (Exception error)
            {
                // On any failure the error goes to the console and the caller gets "" instead of
                // an exception; the same pattern repeats in each query method below.
                Console.WriteLine(error.ToString());
                AtributosCompromiso = "";

            }
            return AtributosCompromiso;

        }
        public string Get_TiposEvaluacion(int ClaseEvalucion) {
          
            try
            {
                DtsDatos = new DataSet();
                // Returns the evaluation type codes linked to one evaluation class, joined with
                // commas.
                dcSel.CommandText = "select CODEVALUACIONTIPO from EVALUACIONCLASETIPO_TED where CODEVALUACIONCLASE = " + ClaseEvalucion.ToString();
                AdapterSql = Motor.CrearDataAdapter(dcSel);
                Motor.CargarDatos(DtsDatos, AdapterSql, "ConsultaTipo");
                TiposEvalucion=Get_TiposEva(DtsDatos);              

            }
            catch (Exception error)
            {
                Console.WriteLine(error.ToString());
                TiposEvalucion = "";

            }

            return TiposEvalucion;
        
        }
        public string Get_MotivoEvaluacion(int MotivoEvalucion)
        {

            try
            {
				MotivoEvaluacion="";
				DtsDatos = new DataSet();
                // Reads the reason text column rather than a code, so the result is the stored
                // description for the given reason code, or "" when no row matches.
                dcSel.CommandText = " select EvaluacionMotivo from EvaluacionMotivo_ted where CodevaluacionMotivo = " + MotivoEvalucion.ToString();
                AdapterSql = Motor.CrearDataAdapter(dcSel);
                Motor.CargarDatos(DtsDatos, AdapterSql, "ConsultaTipo");
                MotivoEvaluacion = Get_TiposEva(DtsDatos);
             

            }
            catch (Exception error)
            {
                Console.WriteLine(error.ToString());
                MotivoEvaluacion = "";

            }

            return MotivoEvaluacion;

        }
        public string Get_MotivoEvaluacionSemestral(int TipoEvalucion, string Tipo, string ClaseEva) {

            try
            {

				DtsDatos = new DataSet();

				// Clear drops parameters left by the previous parameterized call before this call
				// adds Tipo, and possibly ClaseEva, again.
				dcSel.Parameters.Clear();
                // Only reason 2 is kept here; Get_MotivosEvaluParcialAnualSemestral takes the
                // other reasons (<> 2) and Get_MotivosEvaluacion has no reason condition, and
                // otherwise the three queries match.
                string Consulta = "select CODEVALUACIONMOTIVO from EVALUACIONMOTIVOTIPO_TED where CODEVALUACIONTIPO = " + TipoEvalucion.ToString() + " and TIPO =" + Motor.CrearParam(dcSel, "Tipo") + "  and codevaluacionmotivo =  2";
				// An empty ClaseEva leaves out the class condition, so reasons for every class of
				// that type and Tipo come back.
				if (ClaseEva != "")
				{
					Consulta = Consulta + " and CODEVALUACIONCLASE = " + Motor.CrearParam(dcSel, "ClaseEva");
				}
				
				
				dcSel.CommandText = Consulta;
				// A null Tipo is sent as an empty string.
				Motor.ValorParam(dcSel, "Tipo", Tipo ?? "");
				// The value is bound under the same condition that added the placeholder, so the
				// parameter list and the SQL text stay in step.
				if (ClaseEva != "")
				{
					Motor.ValorParam(dcSel, "ClaseEva", ClaseEva);
				}
                AdapterSql = Motor.CrearDataAdapter(dcSel);
                Motor.CargarDatos(DtsDatos, AdapterSql, "ConsultaMotivos");
                MotivoEvaluacion = Get_TiposEva(DtsDatos);
              

            }
            catch (Exception error)
            {
                Console.WriteLine(error.ToString());
                MotivoEvaluacion = "";

            }

            return MotivoEvaluacion;
        }
        public string Get_MotivosEvaluParcialAnualSemestral(int TipoEvalucion, string Tipo, string ClaseEva)
        {

            try
            {

				DtsDatos = new DataSet();


				dcSel.Parameters.Clear();
				string Consulta = "select CODEVALUACIONMOTIVO from EVALUACIONMOTIVOTIPO_TED where CODEVALUACIONTIPO = " + TipoEvalucion.ToString() + " and TIPO =" + Motor.CrearParam(dcSel, "Tipo") + "  and codevaluacionmotivo <>  2";
				if (ClaseEva != "")
				{
					Consulta = Consulta + " and CODEVALUACIONCLASE = " + Motor.CrearParam(dcSel, "ClaseEva");
				}

				dcSel.CommandText = Consulta;
				Motor.ValorParam(dcSel, "Tipo", Tipo ?? "");
				if (ClaseEva != "")
				{
					Motor.ValorParam(dcSel, "ClaseEva", ClaseEva);
				}
                AdapterSql = Motor.CrearDataAdapter(dcSel);
                Motor.CargarDatos(DtsDatos, AdapterSql, "ConsultaMotivos");
                MotivoEvaluacion = Get_TiposEva(DtsDatos);


            }
            catch (Exception error)
            {
                Console.WriteLine(error.ToString());
                MotivoEvaluacion = "";

            }

            return MotivoEvaluacion;
        }
        public string Get_MotivosEvaluacion(int TipoEvalucion, string Tipo, string ClaseEva)
        {

            try
            {
				DtsDatos = new DataSet();


				dcSel.Parameters.Clear();
				string Consulta = "select CODEVALUACIONMOTIVO from EVALUACIONMOTIVOTIPO_TED where CODEVALUACIONTIPO = " + TipoEvalucion.ToString() + " and TIPO =" + Motor.CrearParam(dcSel, "Tipo");
				if (ClaseEva != "")
				{
					Consulta = Consulta + " and CODEVALUACIONCLASE = " + Motor.CrearParam(dcSel, "ClaseEva");
				}

				dcSel.CommandText = Consulta;
				Motor.ValorParam(dcSel, "Tipo", Tipo ?? "");
				if (ClaseEva != "")
				{
					Motor.ValorParam(dcSel, "ClaseEva", ClaseEva);
				}
                AdapterSql = Motor.CrearDataAdapter(dcSel);
                Motor.CargarDatos(DtsDatos, AdapterSql, "ConsultaMotivos");
                MotivoEvaluacion = Get_TiposEva(DtsDatos);


            }
            catch (Exception error)
            {
                Console.WriteLine(error.ToString());
                MotivoEvaluacion = "";

            }

            return MotivoEvaluacion;
        }
        public int GetNumeroEvaluacionesSemestrales(decimal CodEvalaucion, decimal CodEmpleado)
        {
            int Procesos = 0;
            try
            {

                DtsDatos = new DataSet();


                // count(*) returns one row with one column, so Get_TiposEva yields a single number
                // such as "2", which int.Parse turns into 2; only rows with reason 2 are counted,
                // and any failure, including a parse error, gives 0.
                string Consulta = "select count(*) from evaluacionempleado2_ted where codevaluacion =" + CodEvalaucion.ToString() + "  and codempleado = " + CodEmpleado.ToString() + " and codevaluacionmotivo = 2";

                dcSel.CommandText = Consulta;
                AdapterSql = Motor.CrearDataAdapter(dcSel);
                Motor.CargarDatos(DtsDatos, AdapterSql, "ConsultaMotivos");
               Procesos = int.Parse(Get_TiposEva(DtsDatos));


            }
            catch (Exception error)
            {
                Console.WriteLine(error.ToString());
                Procesos = 0;

            }
            return Procesos;

        }
        /// <summary>
        /// Joins column 0 of every row of the first table, so rows 3, 5 and 7 give "3,5,7". The
        /// result lives in TiposEvalucion: zero rows, or an exception such as no table, make it
        /// "".
        /// </summary>
        protected string Get_TiposEva(DataSet dtsSql) {

            try
            {
                // Without this reset, a table with zero rows would return the value left by the
                // previous call.
                TiposEvalucion = "";



                int CantColeccion = dtsSql.Tables[0].Rows.Count;
                for (int i = 0; i < CantColeccion; i++)
                {
                    if (i == 0)
                    {

                        TiposEvalucion = dtsSql.Tables[0].Rows[i][0].ToString();

                    }
                    else
                    {

                        TiposEvalucion = TiposEvalucion + "," + dtsSql.Tables[0].Rows[i][0].ToString();
                    }
                }
            }
           
            catch (Exception) {

                TiposEvalucion = "";
            }
            return TiposEvalucion;

        
        }
        public string Get_TipoEvaluacionTED(int CodEvaluacion)
        {

            try
            {
                DtsDatos = new DataSet();
                // Looks up one evaluation's type code; a single matching row gives that code with
                // no comma.
                dcSel.CommandText = "select CODEVALUACIONTIPO from Evaluacion_ted where CODEVALUACION = " + CodEvaluacion.ToString();
                AdapterSql = Motor.CrearDataAdapter(dcSel);
                Motor.CargarDatos(DtsDatos, AdapterSql, "ConsultaTipo");
                TiposEvalucion = Get_TiposEva(DtsDatos);

            }
            catch (Exception error)
            {
                Console.WriteLine(error.ToString());
                TiposEvalucion = "";

            }

            return TiposEvalucion;
        }
        /// <summary>
        /// Returns a day count between the two dates, or 0 when FechaIni is not before FechaFin or
        /// when anything throws.
        /// </summary>
        public int ValidaDiasEvaluacion(DateTime FechaIni, DateTime FechaFin)
        {

            int CantDias = 0;

            try
            {
                if (FechaIni < FechaFin)
                {
                    // Different years are split into the part of FechaIni's year after it and the
                    // part of FechaFin's year before it.
                    if (FechaIni.Year < FechaFin.Year)
                    {
                        DateTime FechaAux;

                        int CantidadAño = FechaFin.Year - FechaIni.Year;

                        if (CantidadAño == 1)
                        {
                            
                            DateTime FechaFinDia;

                            // The day-first string depends on DateTime.Parse under the current
                            // culture reading it as 31 December; a failed parse lands in the catch
                            // and returns 0.
                            FechaAux = DateTime.Parse("31/12/" + FechaIni.Year.ToString());

                            // DayOfYear of FechaIni minus that of 31 December is zero or negative,
                            // e.g. 30 Dec 2022 gives 364 - 365 = -1.
                            CantDias = FechaIni.DayOfYear - FechaAux.DayOfYear;

                            FechaFinDia = DateTime.Parse("01/01/" + FechaFin.Year.ToString());

                            // 1 January minus FechaFin's DayOfYear is also zero or negative, e.g.
                            // 2 Jan 2023 gives 1 - 2 = -1, so the sum is never positive.
                            CantDias = CantDias + (FechaFinDia.DayOfYear - FechaFin.DayOfYear); 

                            // The sum -2 becomes 2 + 1 = 3. When the dates are 31 Dec and 1 Jan
                            // the sum is 0, which gives 1.
                            if (CantDias <= 0)
                            {
                                CantDias=CantDias * -1;
                                CantDias = CantDias + 1;
                            }
                            
                        }
                        else if (CantidadAño > 1)
                        {
                            
                            DateTime FechaFinDia;

                            // Each full year between the two partial years counts as 365 days;
                            // from 2020 to 2023 that is 365 * 2 = 730.
                            int DiasAño = 365 * (CantidadAño - 1);


                            FechaAux = DateTime.Parse("31/12/" + FechaIni.Year.ToString());

                            CantDias = FechaIni.DayOfYear - FechaAux.DayOfYear;

                            FechaFinDia = DateTime.Parse("01/01/" + FechaFin.Year.ToString());

                            CantDias = CantDias + (FechaFinDia.DayOfYear - FechaFin.DayOfYear);

                            // Both terms are again zero or negative: 30 Dec 2020 (365 - 366 = -1)
                            // to 2 Jan 2023 (1 - 2 = -1) gives -2, which becomes 2 + 730 = 732.
                            if (CantDias <= 0)
                            {
                                CantDias = CantDias * -1 + DiasAño;
                            }

                        }

                    
                    }
                    else if(FechaIni.Year == FechaFin.Year)
                    {

                        // Within one year the result is the plain DayOfYear difference, e.g. 1 Mar
                        // to 10 Mar gives 9.
                        CantDias = FechaFin.DayOfYear - FechaIni.DayOfYear;

                    }

                }
                else {

                    CantDias = 0;

                }

            }
            catch (Exception error)
            {
                Console.WriteLine(error.ToString());
                CantDias = 0;

            }

            return CantDias;
        
        
        }
	}

}
