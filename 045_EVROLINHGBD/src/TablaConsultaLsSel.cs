/*
 * Three LsSel subclasses each pass the base a source, key column, display column and false, then
 * build SQL text in Condicion that filters the listed rows by constructor arguments, security
 * rules or the current user.
 */
using System;
namespace EVROLIN.HG.BD
{
    //------------------------------------------------------
    public class TablaConsultaLsSel: LsSel{
    //------------------------------------------------------
        public TablaConsultaLsSel(Motor MotorBD, bool AgregarItemTodo, string CodConsulta, string TipoTabla):
            base(MotorBD, "TablaConsulta_VIDC","Tabla","TablaAlias",false){
            this.AgregarItemTodo=AgregarItemTodo;
            // Null becomes empty text and each single quote is doubled before quoting, so O'Brien
            // is written as 'O''Brien'.
            this.Condicion="CodConsulta='"+(CodConsulta ?? "").Replace("'","''")+"' and TipoTabla='"+(TipoTabla ?? "").Replace("'","''")+"'";
        }
    }
    //------------------------------------------------------
    public class ConsultaLsSel: LsSel {
    //------------------------------------------------------
        public ConsultaLsSel(Motor MotorBD, bool AgregarItemNinguno, string CodConsultaBase):
          base(MotorBD,"Consulta_TDC","CodConsulta","Consulta",false){
            string Restriccion="";
            this.AgregarItemNinguno=AgregarItemNinguno;
            this.Condicion="CodConsultaBase="+this.Motor.Sql.Cadena(CodConsultaBase);
            Restriccion=this.Motor.Seguridad.PermisoSql("="+this.Motor.Sql.Cadena(CodConsultaBase),"E");
            // An empty restriction adds no permission filter; otherwise its SQL is wrapped in
            // exists(...) and joined with and.
            if(Restriccion != "") this.Condicion=this.Condicion+" and exists("+Restriccion+")";
        }
    }
    //------------------------------------------------------
    public class ListaConsultasLsSel: LsSel {
    //------------------------------------------------------
        public ListaConsultasLsSel(Motor MotorBD):
          base(MotorBD, "Consulta_TDC", "CodConsulta", "Consulta",false){
            this.Condicion= this.Motor.Sql.DividirParaLike("GC%","CodConsulta");
            // The user name is uppercased, so any casing of HUMANO skips the per-user filter;
            // others see only rows whose Usuario matches theirs.
            if(this.Motor.Certificado.Usuario.ToUpper()!="HUMANO"){
              this.Condicion=this.Condicion+" and Usuario="+this.Motor.Sql.Cadena(this.Motor.Certificado.Usuario);
            }
        }
    }
}
