using System.Collections.Generic;

namespace MvcSite.Models
{
    /// <summary>
    /// A record the grids show.
    /// </summary>
    public class Product
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Country { get; set; }
        public double Price { get; set; }
        public int Stock { get; set; }

        public static List<Product> All()
        {
            // A new list is built on every call, so changes a caller makes are not seen by the
            // next call. There are four fixed records with ids 1 to 4.
            return new List<Product>
            {
                new Product { Id = 1, Name = "Chai", Country = "India", Price = 18, Stock = 39 },
                new Product { Id = 2, Name = "Chang", Country = "China", Price = 19, Stock = 17 },
                new Product { Id = 3, Name = "Aniseed Syrup", Country = "UK", Price = 10, Stock = 13 },
                new Product { Id = 4, Name = "Tofu", Country = "Japan", Price = 23.25, Stock = 35 }
            };
        }
    }
}
