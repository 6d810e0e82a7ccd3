using Nokia.FiRe.Repository;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.SignIn
{
	/// <summary>
	///   	Represents an list item for server configuration combo box.
	/// 	
	/// </summary>
	internal sealed class ServerConfigurationListItem
	{
		/// <summary>
		/// Text and dataItem are stored as given, and null is accepted for either.
		/// </summary>
		private readonly string text;
		private readonly ServerConfiguration dataItem;

		/// <summary>
		///     	Initializes a new object.
		/// 	
		/// </summary>
		/// <param name="text"> The text to be displayed.</param>
		/// <param name="dataItem">   The server configuration.</param>
		public ServerConfigurationListItem(string text, ServerConfiguration dataItem)
		{
			this.text = text;
			this.dataItem = dataItem;
		}

		/// <summary>
		///  	Gets server configuration.
		/// 
		/// </summary>
		public ServerConfiguration DataItem
		{
			get
			{
				return this.dataItem;
			}
		}

		/// <summary>
		///   	Gets the text.
		/// 
		/// </summary>
		public string Text
		{
			get
			{
				return this.text;
			}
		}

		/// <summary>
		///    	Converts the value of this instance to its equivalent string representation.
		/// 
		/// </summary>
		/// <returns>
		///  	A string that represents the value of this instance.
		/// </returns>
		public override string ToString()
		{
			// Returning Text lets the combo box display the caption without a DisplayMember
			// setting.
			return this.Text;
		}
	}
}
