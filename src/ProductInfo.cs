/*
 * Holds a store product's identifier, price, formatted price and currency code.
 */
using UnityEngine;

public class ProductInfo
{
    public string formattedPrice;
    public string currencyCode;
    public string productIdentifier;
    public long price;

    public ProductInfo()
    {
    }
}
