/*
 * Names the three pin states with fixed, non-contiguous codes; a default-initialized value is 0,
 * which matches none of them.
 */
namespace EVROLIN.HG.Comun
{
    public enum enumPinEstado
    {
        Generado = 71
        ,

Pagado = 80
     
        , Usado = 85


    }
}
