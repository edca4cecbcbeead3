// Stand-in for the interview-assistant service's API, for running and testing the client here. Billing stand-in: orders stay unpaid until a test calls POST stub/pay/{order_id}.
using System.Text.Json;
using System.Text.Json.Serialization;

var app = WebApplication.Create(args);
var gate = new object();
var passwords = new Dictionary<string, string>();
var users = new Dictionary<string, User>();
var tokens = new Dictionary<string, User>();
var orders = new List<Order>();

IResult Answer(object? data) => Results.Json(new { code = 0, msg = "ok", data });
IResult Fail(string msg, int status = 400) => Results.Json(new { code = status, msg, data = (object?)null }, statusCode: status);

// Runs the call for the user whose token is sent, or answers 401.
IResult Authed(HttpContext context, Func<User, IResult> call)
{
    var header = context.Request.Headers.Authorization.ToString();
    lock (gate)
    {
        return header.StartsWith("Bearer ") && tokens.TryGetValue(header["Bearer ".Length..], out var user)
            ? call(user)
            : Fail("登录已失效，请重新登录", 401);
    }
}

app.MapPost("api/v1/user/login", (LoginBody body) =>
{
    if (string.IsNullOrEmpty(body.username) || string.IsNullOrEmpty(body.password)) return Fail("账号和密码不能为空");
    lock (gate)
    {
        if (!passwords.TryGetValue(body.username, out var password))
        {
            passwords[body.username] = password = body.password;
            users[body.username] = new User { username = body.username, nickname = body.username, type = 3 };
        }
        if (password != body.password) return Fail("账号或密码错误");
        var token = Guid.NewGuid().ToString("N");
        tokens[token] = users[body.username];
        return Answer(new { token, user = users[body.username] });
    }
});

app.MapGet("api/v1/user/info", (HttpContext context) => Authed(context, user => Answer(new { user })));

app.MapPost("api/v1/user/logout", (HttpContext context) => Authed(context, user =>
{
    tokens.Remove(context.Request.Headers.Authorization.ToString()["Bearer ".Length..]);
    return Answer(null);
}));

app.MapPut("api/v1/user/change_user_type/{type:int}", (HttpContext context, int type) => Authed(context, user =>
{
    if (type is < 1 or > 3) return Fail("面试类型不正确");
    user.type = type;
    return Answer(null);
}));

app.MapPut("api/v1/user/nickname", (HttpContext context, NicknameBody body) => Authed(context, user =>
{
    if (string.IsNullOrWhiteSpace(body.nickname)) return Fail("昵称不能为空");
    user.nickname = body.nickname;
    return Answer(null);
}));

app.MapPost("api/v1/order/create", (HttpContext context, OrderBody body) => Authed(context, user =>
{
    if (body.amount <= 0) return Fail("充值金额不正确");
    if (body.buy_type is not (3 or 4)) return Fail("支付方式不正确");
    var order = new Order
    {
        order_id = Guid.NewGuid().ToString("N"),
        amount = body.amount,
        buy_type = body.buy_type,
        status = 1,
        create_time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
        owner = user
    };
    orders.Add(order);
    return Answer(new { order.order_id, code_url = "stub-order:" + order.order_id });
}));

app.MapGet("api/v1/order/status/{orderId}", (HttpContext context, string orderId) => Authed(context, user =>
{
    var order = orders.Find(o => o.order_id == orderId && o.owner == user);
    return order == null ? Fail("订单不存在", 404) : Answer(order.status);
}));

app.MapGet("api/v1/order/page", (HttpContext context, int page_num, int page_size) => Authed(context, user =>
{
    var mine = orders.Where(o => o.owner == user).Reverse().ToList();
    return Answer(new { total = mine.Count, data = mine.Skip((Math.Max(page_num, 1) - 1) * page_size).Take(page_size) });
}));

app.MapGet("api/v1/version", () =>
    Answer(JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "version.json"))).RootElement));

// The test's own payment: marks the order paid and adds its amount to the owner's balance.
app.MapPost("stub/pay/{orderId}", (string orderId) =>
{
    lock (gate)
    {
        var order = orders.Find(o => o.order_id == orderId);
        if (order == null) return Fail("订单不存在", 404);
        if (order.status == 1)
        {
            order.status = 2;
            order.owner.balance += order.amount;
        }
        return Answer(null);
    }
});

app.Run();

record LoginBody(string username, string password);
record NicknameBody(string nickname);
record OrderBody(int amount, int buy_type);

class User
{
    public string username { get; set; } = "";
    public string nickname { get; set; } = "";
    public int type { get; set; }
    public int balance { get; set; }
}

class Order
{
    public string order_id { get; set; } = "";
    public int amount { get; set; }
    public int buy_type { get; set; }
    public int status { get; set; }
    public string create_time { get; set; } = "";
    [JsonIgnore] public User owner { get; set; } = null!;
}
