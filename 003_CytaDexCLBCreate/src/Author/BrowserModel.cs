        
/*
 * Declares an empty internal class with only a parameterless constructor.
 */
namespace CytaDex.CLBCreate.Author
{
    internal class BrowserModel
    {
      
        public BrowserModel()
        {            
        }
        

       
    }
}
