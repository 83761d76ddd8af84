namespace EVROLIN.PRC.MD
{
    /// <summary>
    /// Filtro y fila de PeticionPrc.Buscar (servicio 6: peticiones del usuario). USUARIO lo pone PeticionPrc.
    /// </summary>
    public class PeticionMD
    {
        public string USUARIO { get; set; }
    }
}
