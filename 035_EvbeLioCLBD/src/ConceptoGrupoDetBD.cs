/*
 * Reads and writes rows of ConceptoGrupoDet_TCL, which pair a concept group with a concept and an
 * optional order. The constructor builds one connection, six commands with named parameter
 * placeholders, and two adapters. Each public method then checks a permission through
 * Motor.Seguridad, fills the parameters by name, and runs its command. Each write and the
 * per-concept read also log through Motor.Auditoria.Pista. Both select methods fill the same
 * dataset but load different tables, and Insertar and BorrarConcepto call those selects themselves
 * so that their audit entries can carry row contents.
 */
using System;
using System.Data;
using EvbeLio.CL.Modelo;
using EVROLIN.HG.BD;


namespace EvbeLio.CL.BD
{
public class ConceptoGrupoDetBD : BaseBD
 {     
       /// <summary>
       /// Seleccionar loads into table "ConceptoGrupoDet_TCL" and SeleccionarConcepto into
       /// "ConceptoGrupoDet", so the two results are kept apart in this one dataset.
       /// </summary>
       private ConceptoGrupoDetDs dsConceptoGrupoDet;
    
       private IDbCommand dcIns;
  
       private IDbCommand dcUpd;
    
       private IDbCommand dcDel;
 
       private IDbCommand dcDelConcepto;
 
       private IDbCommand dcSel;
 
       private IDbCommand dcSelConcepto;
 
       /// <summary>
       /// All six prepared commands share this connection, and so does the short-lived command in
       /// UbicaConcepto.
       /// </summary>
       private IDbConnection cnBD ;

       /// <summary>
       /// Each fill through this adapter uses whatever values were last set on dcSel, so the
       /// parameters must be set before loading.
       /// </summary>
       private IDbDataAdapter daDatos;
     
       private IDbDataAdapter daDatosConcepto;
           
       public ConceptoGrupoDetBD(Motor MotorBD) : base(MotorBD)
       {
   		
   		  dsConceptoGrupoDet = new ConceptoGrupoDetDs();
   
   		  cnBD     = Motor.CrearConnection();
   
          dcIns  = Motor.CrearCommand(cnBD);

          dcUpd  = Motor.CrearCommand(cnBD);

          dcDel  = Motor.CrearCommand(cnBD);
     
          dcDelConcepto = Motor.CrearCommand(cnBD);
		  
		      dcSel  = Motor.CrearCommand(cnBD); 

		      dcSelConcepto  = Motor.CrearCommand(cnBD); 

          daDatos = Motor.CrearDataAdapter(dcSel);

          daDatosConcepto = Motor.CrearDataAdapter(dcSelConcepto);

          // Motor.CrearParam returns the placeholder that is joined into the SQL text, and the
          // methods below set each value by the same name through Motor.ValorParam.
          dcIns.CommandText =  "Insert into ConceptoGrupoDet_TCL(CodConceptoGrupo,CodConcepto,Orden) values(" +
                                Motor.CrearParam(dcIns,"CodConceptoGrupo")+","+
                                Motor.CrearParam(dcIns,"CodConcepto")+","+
                                Motor.CrearParam(dcIns,"Orden")+")" ;

          // The group and concept pair picks the row, and only Orden changes.
          dcUpd.CommandText = "Update ConceptoGrupoDet_TCL set Orden=" + Motor.CrearParam(dcUpd,"Orden") +
                              " where CodConceptoGrupo=" + Motor.CrearParam(dcUpd,"CodConceptoGrupo")+
                              " And CodConcepto=" + Motor.CrearParam(dcUpd,"CodConcepto");

          dcDel.CommandText = "Delete from ConceptoGrupoDet_TCL " + 
                              " where CodConceptoGrupo=" + Motor.CrearParam(dcDel,"CodConceptoGrupo") +
                              " And CodConcepto=" + Motor.CrearParam(dcDel,"CodConcepto");

          // Removes the concept from every group at once, not just from one.
          dcDelConcepto.CommandText = "Delete From ConceptoGrupoDet_TCL where  CodConcepto=" + Motor.CrearParam(dcDelConcepto,"CodConcepto");

          dcSel.CommandText = "Select CodConceptoGrupo,CodConcepto,Orden from ConceptoGrupoDet_TCL " + 
                              " where CodConceptoGrupo=" + Motor.CrearParam(dcSel,"CodConceptoGrupo") +
                              " And CodConcepto=" + Motor.CrearParam(dcSel,"CodConcepto");

          dcSelConcepto.CommandText = "Select CodConceptoGrupo,CodConcepto,Orden from ConceptoGrupoDet_TCL " + 
                                      " where  CodConcepto=" + Motor.CrearParam(dcSelConcepto,"CodConcepto");
	}	
     
	   /// <summary>
	   /// The connection, the dataset and all six commands are disposed only when disposing is
	   /// true, but the fields are set to null in either case before the base class runs.
	   /// </summary>
	   protected override void Dispose(bool disposing)
       {
           if (disposing)
           {
               cnBD.Dispose();
               dsConceptoGrupoDet.Dispose();   
               dcIns.Dispose();
               dcUpd.Dispose();
               dcDel.Dispose();  
               dcDelConcepto.Dispose();
               dcSel.Dispose();   
               dcSelConcepto.Dispose();
           }

           cnBD     = null;
		       dsConceptoGrupoDet = null; 
           dcIns  = null;
           dcUpd  = null;
           dcDel  = null;  
           dcSel  = null;
           dcDelConcepto = null;
           dcSelConcepto = null;
	 
           base.Dispose(disposing);
       }
       
       public void Insertar(string CodConceptoGrupo,string CodConcepto,object Orden)
       {

           Motor.Seguridad.Permiso("ConceptoGrupoDet","I");

           Motor.ValorParam(dcIns,"CodConceptoGrupo",CodConceptoGrupo);

           Motor.ValorParam(dcIns,"CodConcepto",CodConcepto);

           Motor.ValorParam(dcIns,"Orden",Orden);

           Motor.EjecutarNoQuery(dcIns);



           // Reading the new row back also checks the S permission and refills the
           // "ConceptoGrupoDet_TCL" table, so the audit JSON holds the row as stored.
           Seleccionar(CodConceptoGrupo,CodConcepto);

           string JsonNew = Motor.Auditoria.SerializarJson(dsConceptoGrupoDet.Tables["ConceptoGrupoDet_TCL"]); 

           Motor.Auditoria.Pista("CL","ConceptoGrupoDet","I",JsonNew);
       }  
    
       public void Actualizar(string CodConceptoGrupo,string CodConcepto,object Orden)
       {
		   
		      // The audit text is built first, so a null argument throws NullReferenceException
		      // before the permission check or the SQL runs. For example, G1, C5 and 3 give "
		      // CodConceptoGrupo=G1 CodConcepto=C5 Orden=3".
		      string Cadena = " CodConceptoGrupo=" + CodConceptoGrupo.ToString() + " CodConcepto=" + CodConcepto.ToString() + " Orden=" + Orden.ToString(); 

               Motor.Seguridad.Permiso("ConceptoGrupoDet","U");

               Motor.ValorParam(dcUpd,"CodConceptoGrupo",CodConceptoGrupo);

               Motor.ValorParam(dcUpd,"CodConcepto",CodConcepto);

               Motor.ValorParam(dcUpd,"Orden",Orden);

               Motor.EjecutarNoQuery(dcUpd);



               // The result of EjecutarNoQuery is ignored, so this entry is written even when no
               // row matched.
               Motor.Auditoria.Pista("CL","ConceptoGrupoDet","U",Cadena);
       }

       /// <summary>
       /// Unlike SeleccionarConcepto, this logs no audit entry.
       /// </summary>
       public void Seleccionar(string CodConceptoGrupo,string CodConcepto)
       {   
            Motor.Seguridad.Permiso("ConceptoGrupoDet","S");

            Motor.ValorParam(dcSel,"CodConceptoGrupo",CodConceptoGrupo);

            Motor.ValorParam(dcSel,"CodConcepto",CodConcepto);

            Motor.CargarDatos(dsConceptoGrupoDet,daDatos,"ConceptoGrupoDet_TCL");
       }


 
		  public void SeleccionarConcepto(string CodConcepto)
		  {

		     // A null CodConcepto throws here, before the permission check.
		     string Cadena = " CodConcepto=" + CodConcepto.ToString(); 

         Motor.Seguridad.Permiso("ConceptoGrupoDet","S");

         Motor.ValorParam(dcSelConcepto,"CodConcepto",CodConcepto);

         // This fills the table that DataSource returns.
         Motor.CargarDatos(dsConceptoGrupoDet,daDatosConcepto,"ConceptoGrupoDet");



         Motor.Auditoria.Pista("CL","ConceptoGrupoDet","S",Cadena);
		  }


       public void Borrar(string CodConceptoGrupo,string CodConcepto)
       {

		     // The audit text comes first here too, so a null key throws before anything runs.
		     string Cadena = " CodConceptoGrupo=" + CodConceptoGrupo.ToString() + " CodConcepto=" + CodConcepto.ToString(); 

             Motor.Seguridad.Permiso("ConceptoGrupoDet","D");

             Motor.ValorParam(dcDel,"CodConceptoGrupo",CodConceptoGrupo);

             Motor.ValorParam(dcDel,"CodConcepto",CodConcepto);

             Motor.EjecutarNoQuery(dcDel);



             Motor.Auditoria.Pista("CL","ConceptoGrupoDet","D",Cadena);
       }

       /// <summary>
       /// Logs one audit entry for each existing row of the concept, then deletes them all in one
       /// statement.
       /// </summary>
       public void BorrarConcepto(string CodConcepto)
       {  
         Motor.Seguridad.Permiso("ConceptoGrupoDet","D");

         Motor.ValorParam(dcDelConcepto,"CodConcepto",CodConcepto);

         // This uses its own command, so the parameter already set on dcDelConcepto is left alone.
         // It also adds an S audit entry of its own.
         SeleccionarConcepto(CodConcepto);



         foreach(DataRow Row  in  dsConceptoGrupoDet.Tables["ConceptoGrupoDet"].Rows)
          {
             // The JSON is built by hand with every value as a string, and a blank Orden becomes
             // null. A row G1, C5, 3 gives
             // [{"CodConceptoGrupo":"G1","CodConcepto":"C5","Orden":"3"}].
             string JsonOld = "[{\"CodConceptoGrupo\":\"" + Row["CodConceptoGrupo"].ToString() + 
                                               "\",\"CodConcepto\":\"" + Row["CodConcepto"].ToString() + 
                                               "\",\"Orden\":" +  (string.IsNullOrWhiteSpace(Row["Orden"].ToString()) ? "null" : "\"" + Row["Orden"].ToString() + "\"") + 
                                               "}]";
             Motor.Auditoria.Pista("CL","ConceptoGrupoDet","D", "" ,JsonOld);
          }

          // The delete runs only after every audit entry is written, so those entries exist even
          // if the delete then fails.
          Motor.EjecutarNoQuery(dcDelConcepto); 
       }
  
      /// <summary>
      /// This returns only the table filled by SeleccionarConcepto, not the one from Seleccionar.
      /// </summary>
      public DataTable DataSource { get { return dsConceptoGrupoDet.Tables["ConceptoGrupoDet"];}}

      //Devuleve Concepto para un grupo determinado.
      public string UbicaConcepto(String CodConceptoGrupo ,String CodConcepto)
      {   
          // The using block disposes this one-off command, while the shared connection stays open
          // for the other commands.
          using(IDbCommand dc = Motor.CrearCommand(cnBD))
          { 

            dc.CommandText = "Select CodConcepto From ConceptoGrupoDet_TCL " +
                             " Where CodConceptoGrupo = " + Motor.Sql.Cadena(CodConceptoGrupo) +
                             " and CodConcepto = " + Motor.Sql.Cadena(CodConcepto);


            // The concept code read back is cast to String, so the result shows whether this group
            // and concept pair is stored.
            String ConceptoBD = (String)Motor.LeerEscalar(dc,"");

            return ConceptoBD;
          }  

      }
 }
}
