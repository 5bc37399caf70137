namespace SelvaLio;

public class StartupGRPC
{
    // This method gets called by the runtime. Use this method to add services to the container.
    public void ConfigureServices(IServiceCollection services)
    {
        services.AddGrpc();
    }

    // This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
    public void Configure(IApplicationBuilder app, IWebHostEnvironment env)
    {
        // Detailed exception pages are shown only in the Development environment.
        if (env.IsDevelopment())
        {
            app.UseDeveloperExceptionPage();
        }

        // Routing must be added before UseEndpoints so requests are matched to endpoints.
        app.UseRouting();

        app.UseEndpoints(endpoints =>
        {
            endpoints.MapGrpcService<ServicesGRPC.DraroViaService>();
            // Plain GETs on the root get a text hint. gRPC calls go to the mapped service.
            endpoints.MapGet("/", async context =>
            {
                await context.Response.WriteAsync("Communication with gRPC endpoints must be made through a gRPC client. To learn how to create a client, visit: https://go.microsoft.com/fwlink/?linkid=2086909");
            });
        });
    }
}
