/*
 * Example menu that takes a product string from a text field and starts a canvas payment for it
 * when the button is pressed.
 */
using UnityEngine;

namespace Facebook.Unity.Example
{
    internal class Pay : MenuBase
    {
        private string payProduct = string.Empty;

        protected override void GetGui()
        {
            this.LabelAndTextField("Product: ", ref this.payProduct);

            if (Button("Call Pay"))
            {
                this.CallFBPay();
            }

            GUILayout.Space(10);
        }

        private void CallFBPay()
        {
            // Sends action "purchaseitem" with quantity 1 and leaves the remaining optional
            // arguments null.
            FB.Canvas.Pay(this.payProduct, 
                "purchaseitem", 
                1, null, null, null, null, null, 
                this.HandleResult);
        }
    }
}
