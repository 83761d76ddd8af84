/*
 * Selection lists of labor situations, chosen by the third constructor argument. With none the
 * whole table is listed; a decimal keeps situations linked to a vinculación novedad; a string
 * keeps those an alias maps to a given codsalida; a Boolean keeps one code from configuration.
 */
using System;
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Clase ListaSeleccionComun desde Interfaz hasta SP
    /// </summary>
    public class SituacionLaboralLsSel : LsSel
    {
        public SituacionLaboralLsSel(Motor MotorBD, Boolean AgregarItemTodo)
            : base(MotorBD, "SituacionLaboral_TPP", "CodSituacionLaboral", "SituacionLaboral", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }

        public SituacionLaboralLsSel(Motor MotorBD, Boolean AgregarItemTodo, decimal CodVinculacionNovedad)
            : base(MotorBD, "SituacionLaboral_TPP A,SituacionLaboralVincuNov_TPP B", "A.CodSituacionLaboral", "A.SituacionLaboral", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
            // The two tables are joined on CodSituacionLaboral. An int literal as third argument
            // binds here, since int converts implicitly to decimal but not to string or bool.
            Condicion = "B.CodVinculacionNovedad=" + CodVinculacionNovedad.ToString() + " and A.CodSituacionLaboral=B.CodSituacionLaboral";
        }

        public SituacionLaboralLsSel(Motor MotorBD, Boolean AgrerarItemTodo, string CodSalidaAlias)
            : base(MotorBD, "SituacionLaboral_TPP", "CodSituacionLaboral", "SituacionLaboral", false)
        {
            this.AgregarItemTodo = AgrerarItemTodo;
            Condicion = "CodSituacionLaboral in (Select CodEntrada from AliasNumeroDet_th where CodAliasNumero = 'DPPLASITULAB' and codsalida=" + Motor.Sql.Numero(CodSalidaAlias) + ")";
        }

        public SituacionLaboralLsSel(Motor MotorBD, Boolean AgregarItemTodo, Boolean Validar)
            : base(MotorBD, "SituacionLaboral_TPP A", "A.CodSituacionLaboral", "A.SituacionLaboral", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
            // The code is read from configuration 1202 with "1" as default, so without that
            // setting only situation 1 is listed.
            Condicion = "A.CodSituacionLaboral= " + Motor.LeerConfiguracion(1202, "1");
        }
    }
}
