/*
 * Order handling for buyers, sellers and admins: each static method awaits one DAL.Order call with
 * the same arguments and returns its result serialized to a JSON string. Prices and totals travel
 * as strings, so nothing here parses or checks amounts. No state is kept, and any exception from
 * the DAL passes straight through.
 */
using Entity;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Repository
{
    public class Order
    {
        public static async Task<string> GetAllOrders(OrderSearchModel objSearch)
        {
            return JsonConvert.SerializeObject(await DAL.Order.GetAllOrders(objSearch));
        }
        public static async Task<string> GetOrderDetail(int orderID)
        {
            return JsonConvert.SerializeObject(await DAL.Order.GetOrderByID(orderID));
        }
        public static async Task<string> AddEditOrder(Entity.Order ord)
        {
            return JsonConvert.SerializeObject(await DAL.Order.AddEditOrder(ord));
        }
        /// <summary>
        /// Passes the seller ID, buyer ID and order date to DAL.Order.GetBuyerIncompleteOrder; the
        /// date is used as given, with no change to its time part or kind.
        /// </summary>
        public static async Task<string> GetBuyerIncompleteOrder(int sellerID, int buyerID, DateTime orderDate)
        {
            return JsonConvert.SerializeObject(await DAL.Order.GetBuyerIncompleteOrder(sellerID, buyerID, orderDate));
        }
        public static async Task<string> GetBuyerCheckOutOrders(int buyerID, DateTime orderDate)
        {
            return JsonConvert.SerializeObject(await DAL.Order.GetBuyerCheckOutOrders(buyerID, orderDate));
        }
        /// <summary>
        /// The profile ID comes first and the order ID second, the reverse of AddOrderRating's
        /// order-then-profile pair.
        /// </summary>
        public static async Task<string> DeleteOrder(int profileID, int orderID)
        {
            return JsonConvert.SerializeObject(await DAL.Order.DeleteOrder(profileID, orderID));
        }
        public static async Task<string> DeleteOrderItem(int profileID, int orderID)
        {
            return JsonConvert.SerializeObject(await DAL.Order.DeleteOrderItem(profileID, orderID));
        }
        /// <summary>
        /// The status date is supplied by the caller and passed on unchanged with the order and
        /// status IDs.
        /// </summary>
        public static async Task<string> UpdateOrderStatus(int orderID, int statusID, DateTime statusDate)
        {
            return JsonConvert.SerializeObject(await DAL.Order.UpdateOrderStatus(orderID, statusID, statusDate));
        }
        /// <summary>
        /// Buyer history, seller history and GetAllClientOrders share OrderSearchModel, each
        /// sending it to its own DAL.Order method.
        /// </summary>
        public static async Task<string> GetBuyerOrderHistory(OrderSearchModel objSearch)
        {
            return JsonConvert.SerializeObject(await DAL.Order.GetBuyerOrderHistory(objSearch));
        }
        public static async Task<string> GetSellerOrderHistory(OrderSearchModel objSearch)
        {
            return JsonConvert.SerializeObject(await DAL.Order.GetSellerOrderHistory(objSearch));
        }
        public static async Task<string> GetBuyerDashboardOrders(int profileID)
        {
            return JsonConvert.SerializeObject(await DAL.Order.GetBuyerDashboardOrders(profileID));
        }
        public static async Task<string> AddBuyerDeliveryAddress(UserAddress add)
        {
            return JsonConvert.SerializeObject(await DAL.Order.AddBuyerDeliveryAddress(add));
        }
        public static async Task<string> AddOrderRating(int orderID, int profileID, int rating)
        {
            return JsonConvert.SerializeObject(await DAL.Order.AddOrderRating(orderID, profileID, rating));
        }
        public static async Task<string> GetBuyerAddress(int profileID)
        {
            return JsonConvert.SerializeObject(await DAL.Order.GetBuyerAddress(profileID));
        }
        /// <summary>
        /// The list of OrderDeliveryAddress items is passed on with the address, comment and price
        /// strings; no merging or validation happens in this layer.
        /// </summary>
        public static async Task<string> AddOrderDeliveryAddress(List<OrderDeliveryAddress> ord, string address, string comment, string price)
        {
            return JsonConvert.SerializeObject(await DAL.Order.AddOrderDeliveryAddress(ord,  address,  comment,price));
        }

        public static async Task<string> GetAllClientOrders(OrderSearchModel objSearch)
        {
            return JsonConvert.SerializeObject(await DAL.Order.GetAllClientOrders(objSearch));
        }
        /// <summary>
        /// Price and total price are strings handed to DAL.Order.changeItemQuantity as given, so
        /// for 3 items at 5 no total is computed here; the total is whatever the caller passes.
        /// </summary>
        public static async Task<string> changeItemQuantity(int id,string price,string totalPrice,int quantity)
        {
            return JsonConvert.SerializeObject(await DAL.Order.changeItemQuantity(id,price,totalPrice,quantity));
        }
    }
}
