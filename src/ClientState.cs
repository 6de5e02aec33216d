	/// <summary>
	/// Socket connection lifecycle.
	/// </summary>
	public enum ClientState
	{
		/// <summary>
		/// 未连接
		/// </summary>
		NotConnect,

		/// <summary>
		/// 连接中
		/// </summary>
		Connecting,

		/// <summary>
		/// 已连接
		/// </summary>
		Connected,

		/// <summary>
		/// 正在关闭
		/// </summary>
		Closing
	}
