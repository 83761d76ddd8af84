/*
 * Builds a selection list of waste treatments, keeping only those linked through
 * TratamientoXResiduo_TSS to the given risk source and waste type.
 */
namespace EvbeLio.SO.BD
{
    public class TratamientoXResiduoLsSel : EVROLIN.HG.BD.LsSel
    {
        #region Constructores

        /// <summary>
        /// .Ctor
        /// </summary>
        /// <param name="MotorBD">Motor de Acceso a la Base de Datos</param>
        public TratamientoXResiduoLsSel(EVROLIN.HG.BD.Motor MotorBD, decimal Tipo, decimal CodFuenteRiesgo)
            : base(MotorBD, "ResiduoTratamiento_TSS RT", "CodResiduoTratamiento", "ResiduoTratamiento", false)
        {
            AgregarItemTodo = false;
            // The EXISTS subquery refers to the alias RT given in the base table argument, so each
            // treatment row is kept only when a matching link row exists.
            string _Condicion = "exists (Select * From TratamientoXResiduo_TSS ATT, Residuo_TSS RS Where ATT.CodResiduoTratamiento = RT.CodResiduoTratamiento and ATT.CodFuenteRiesgo = RS.CodFuenteRiesgo and RS.CodFuenteRiesgo =" + CodFuenteRiesgo.ToString() +  " and CodResiduoTipo =" + Tipo.ToString() + ")";
            Condicion = _Condicion;
        }

       
        #endregion
    }
}
