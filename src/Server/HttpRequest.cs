/*
 * Posts one JSON body to ServerUrl plus a method name through one shared HttpClient, has the typed
 * subclass parse the reply, and reports through Complete or Error. Start is async void: its caller
 * continues at once, and the callbacks run after the awaits unless Stop cancelled first.
 */
using System;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using Elravan.Network;

namespace Elravan.Server
{
	public abstract class HttpRequest
	{
		private static readonly HttpClient _client = new HttpClient();
		private readonly string _method;
		private readonly object _fields;
		private CancellationTokenSource _cancel;

		/// <summary>
		/// Static and read at each Start, so a change affects only requests started afterwards.
		/// </summary>
		public static string ServerUrl { get; set; }
		public Action<HttpRequest> Complete { get; set; }
		public Action<HttpRequest> Error { get; set; }
		public LoaderErrorCode ErrorCode { get; private set; }

		protected HttpRequest(string method, object fields)
		{
			_method = method;
			_fields = fields;
		}

		public async void Start()
		{
			_cancel = new CancellationTokenSource();
			CancellationToken token = _cancel.Token;
			try
			{
				HttpResponseMessage response = await _client.PostAsync(ServerUrl + _method, new StringContent(JsonSerializer.Serialize(_fields)), token);
				// Any non-success status is BadResponse, and its body is not parsed.
				ErrorCode = response.IsSuccessStatusCode ? LoaderErrorCode.None : LoaderErrorCode.BadResponse;
				if (ErrorCode == LoaderErrorCode.None)
					Parse(await response.Content.ReadAsStringAsync(token));
			}
			catch (Exception e)
			{
				// A JSON failure is BadResponse; anything else, including the cancellation from
				// Stop, is NoConnection.
				ErrorCode = e is JsonException ? LoaderErrorCode.BadResponse : LoaderErrorCode.NoConnection;
			}
			// Checked after the catch, so a stopped request raises neither callback whatever its
			// ErrorCode.
			if (token.IsCancellationRequested)
				return;
			if (ErrorCode == LoaderErrorCode.None)
			{
				if (Complete != null)
					Complete(this);
			}
			else if (Error != null)
				Error(this);
		}

		protected abstract void Parse(string body);

		public void Stop()
		{
			if (_cancel != null)
				_cancel.Cancel();
		}
	}

	public abstract class HttpRequest<T> : HttpRequest
	{
		public T Result;

		protected HttpRequest(string method, object fields)
			: base(method, fields)
		{
		}

		protected override void Parse(string body)
		{
			// An empty body leaves Result at its default, null for class types, which Auther
			// passes on as onComplete(null).
			if (body != "")
				Result = JsonSerializer.Deserialize<T>(body);
		}
	}
}
